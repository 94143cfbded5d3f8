/*
 * After timeout seconds from Start, hides its game object and then raises onDeactiveEvent. The
 * timer is scheduled only in Start.
 */
using UnityEngine;
using UnityEngine.Events;
public class DeactivateMe : MonoBehaviour {
	public float timeout;
	public UnityEvent onDeactiveEvent;
	// Use this for initialization
	void Start () {
		Invoke("deActivate",timeout);
	}

	private void deActivate(){
		gameObject.SetActive(false);
		onDeactiveEvent.Invoke();
	}
}
