using UnityEngine;
using DG.Tweening;

public class Test : MonoBehaviour {
	private int i = 0;

	// Use this for initialization
	void Start () {

		// Whenever j matches the loop index, it is redrawn from 0 to 5.
		int j = Random.Range (0,6);
	
		for (int i = 0; i < 6; i++) {
			if (j == i) {
				j = Random.Range (0,6);	
			}
		}		
	}
	
	// Update is called once per frame
	void Update () {

		
	}
}
