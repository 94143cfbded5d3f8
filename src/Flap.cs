using UnityEngine;

public class Flap : MonoBehaviour {
	public Vector3 throll;
	public bool visAnim;
	private Renderer flapRender;
	private int visCount;

	// Use this for initialization
	void Start () {
		flapRender = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!visAnim) return;
		visCount++;
		// Toggles visibility on every second frame, so the renderer switches on or off every 2
		// frames.
		if(visCount%2==0){
			flapRender.enabled = !flapRender.enabled;
		}
	}
	
	void FixedUpdate(){
		// Rotates by throll degrees per physics step, so the speed depends on the fixed timestep.
		// At 0.02 s that is 50 steps a second.
		transform.Rotate(throll);
	}
}
