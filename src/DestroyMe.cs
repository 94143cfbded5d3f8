/*
 * Counts physics time since the last enable. Once timeout is reached, it hands the object back to
 * the pool, and hides it instead when PoolManager.Drawn returns false.
 */
using UnityEngine;

public class DestroyMe : MonoBehaviour {
	public bool autoDestroy;
	private float t = 0;
	public float timeout = 0.5f;

	private void OnEnable(){
		t = 0;
	}

	// Update is called once per frame
	void FixedUpdate () {
		t += Time.fixedDeltaTime;
		if(t>=timeout){
			destroy();
		}
	}

	public void countDown(float _time){
		timeout = _time;
		t = 0;
	}

	public void destroy(){
		t = 0;
		if(!PoolManager.Drawn(GetComponent<PoolObject>())){
			gameObject.SetActive(false);
		}
	}
}
