/*
 * On each physics step, turns the object to face the main camera, if one exists.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
        if (Camera.main != null)
        {
            transform.LookAt(Camera.main.transform);
        }
	}
}
