/*
 * Holds an integer team ID for a flag object; Start and Update are empty.
 */
using UnityEngine;

public class FlagItem : MonoBehaviour {

    public int teamId;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
