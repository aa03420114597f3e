/*
 * Each frame, sets this object's local x to the target's plus 0.1, keeping its own y and forcing z
 * to zero.
 */
using UnityEngine;

public class ShadowFollow : MonoBehaviour
{
	public Transform  target;
	Transform mTransform;
	void Start() { mTransform = this.transform; }
	void Update ()
	{
		mTransform.localPosition = new Vector3(target.localPosition.x + 0.1f, mTransform.localPosition.y, 0f); 
	}
}
