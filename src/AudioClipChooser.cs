using UnityEngine;

public class AudioClipChooser : MonoBehaviour {
	public AudioClip[] clips;
	public AudioSource audioSource;

	// Use this for initialization
	void OnEnable () {
		if(audioSource!=null && clips.Length>0){
			audioSource.clip = clips[Random.Range(0,clips.Length)];
			audioSource.Play();
		}
	}
	

	// Update is called once per frame
	void Update () {
	
	}
}
