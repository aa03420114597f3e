/*
 * Plays a one-shot left or right hit animation when the ball strikes this object, and shows the
 * normal sprite otherwise.
 */
using UnityEngine;

public class Black : MonoBehaviour {

    private AnimaController animator;
    public Sprite[] left;
    public Sprite[] right;
    public Sprite normal;

    private Sprite[] anima;
    private bool isPlay;

    void Start () {

        animator = GetComponent<AnimaController>();

    }
	
	void Update () {

        if (isPlay)
        {
            animator.Play(anima,17);
            // Playback stops once the last frame's index is reached, at 17 frames per second.
            if (animator.index == anima.Length - 1)
            {
                isPlay = false;
            }
        }
        else
        {
            animator.sr.sprite = normal;
        }

    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == Tags.Ball)
        {
            isPlay = true;

            // A ball at x <= 0 plays the left clip; otherwise the right one.
            if (col.transform.position.x < 0)
            {
                anima = left;
            }
            else if(col.transform.position.x==0)
            {
                anima = left;
            }
            else
            {
                anima = right;
            }
        }
    }
}
