using UnityEngine;

public class FaceCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Keeps facing world +Z every physics step, whatever the parent's rotation.
		transform.LookAt(transform.position+Vector3.forward);
	}
}
