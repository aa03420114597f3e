/*
 * Keeps a UI element over a world object. Each frame it projects target through the main camera,
 * places recTransform at that screen point plus mOffset, and hides it while the point lies outside
 * the screen.
 */
using UnityEngine;

public class UIFollow : MonoBehaviour
{

    public RectTransform recTransform;
    public Transform target;

    private GameObject _uiFollow;
    public Vector2 mOffset;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (recTransform == null)
        {
            return;
        }
        if (target == null)
        {
            return;
        }

        Vector2 temp = Camera.main.WorldToScreenPoint(target.position);
        recTransform.position = temp + mOffset;

        if (temp.x > Screen.width || temp.x < 0 || temp.y > Screen.height || temp.y < 0)
        {
            recTransform.gameObject.SetActive(false);
        }
        else
        {
            recTransform.gameObject.SetActive(true);
        }
    }
}
