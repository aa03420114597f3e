/*
 * Steps a SpriteRenderer through a sprite array, one frame per 1/fps seconds of accumulated time,
 * and restarts when a different clip is passed in.
 */
using UnityEngine;

public class AnimaController : MonoBehaviour {
    public SpriteRenderer sr;

    private float timer;
    public int index;
    [HideInInspector]
    public Sprite curSpriteFrist;
    private bool isStop;

    /// <summary>
    /// Meant to be called every frame. A new clip is detected by its first sprite. At fps 10 the
    /// frame advances after 0.1 s, and index wraps to 0 on the call after it passes the end.
    /// </summary>
    public void Play(Sprite[] sprites, float fps = 10)
    {
        if (isStop)
        {
            return;
        }
        if (curSpriteFrist != sprites[0])
        {
            index = 0;
            curSpriteFrist = sprites[0];
        }
        timer = timer + Time.deltaTime;
        if (sr == null)
        {
            return;
        }
        if (index >= sprites.Length)
        {
            index = 0;
        }
        sr.sprite = sprites[index];
        if (timer > 1.0f / fps)
        {
            index++;
            timer = timer - 1.0f / fps;
        }
    }

    public void Stop()
    {
        isStop = true;
    }

    /// <summary>
    /// Also runs as Unity's start message, so playback begins unpaused.
    /// </summary>
    public void Start()
    {
        isStop = false;
    }
}
