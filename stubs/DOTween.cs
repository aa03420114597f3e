// Stand-in for DOTween (DG.Tweening), the tween asset that the scripts use; no registry serves it, so this
// is a small working replacement with the members that src/ calls. The engine stand-in advances the tweens
// once a frame, on scaled time unless SetUpdate(true) puts a tween on unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();
        private readonly Transform target;
        private readonly float duration;
        private readonly Action<float> apply;
        private int loops = 1;
        private LoopType loopType;
        private bool unscaled;
        private TweenCallback onComplete;
        private float elapsed;
        internal bool playing = true;

        internal Tween(Transform target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        /// <summary>-1 loops for ever.</summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Moves each playing tween on; one whose object is gone is dropped, one that ends calls its OnComplete.</summary>
        internal static void Advance()
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.target.gameObject.destroyed)
                {
                    running.Remove(tween);
                    continue;
                }
                if (!tween.playing)
                    continue;
                tween.elapsed += tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                bool done = tween.loops >= 0 && tween.elapsed >= tween.duration * tween.loops;
                int loop = done ? tween.loops - 1 : (int)(tween.elapsed / tween.duration);
                float part = done ? 1 : tween.elapsed / tween.duration - loop;
                tween.apply(tween.loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - part : part);
                if (done)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tween(target, duration, part => target.localScale = from + (endValue - from) * part);
        }
    }

    /// <summary>The tween component as a scene sets it up: a local move or a scale to endValue.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            LocalMove,
            Scale
        }

        public AnimationType animationType;
        public Vector3 endValue;
        public float duration = 1;
        public int loops = 1;
        public LoopType loopType;
        private Tween tween;

        public void DOPlay()
        {
            if (tween == null)
            {
                Vector3 from = animationType == AnimationType.Scale ? transform.localScale : transform.localPosition;
                tween = new Tween(transform, duration, part =>
                {
                    if (animationType == AnimationType.Scale)
                        transform.localScale = from + (endValue - from) * part;
                    else
                        transform.localPosition = from + (endValue - from) * part;
                }).SetLoops(loops, loopType);
            }
            tween.playing = true;
        }

        /// <summary>Plays the tween forward to its end; this stand-in has no backward play.</summary>
        public void DOPlayForward()
        {
            DOPlay();
        }

        public void DOPause()
        {
            if (tween != null)
                tween.playing = false;
        }
    }
}
