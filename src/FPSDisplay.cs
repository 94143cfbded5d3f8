using UnityEngine;
using UnityEngine.UI;
public class FPSDisplay : MonoBehaviour {

	float deltaTime;
	GUIStyle style;
	// Use this for initialization
	void Start () {
		style = new GUIStyle();
	}
	
	// Update is called once per frame
	void Update () {
		// Exponential moving average: each frame moves 10% toward the latest delta.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
}
