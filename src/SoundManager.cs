/*
 * Keeps an inspector list of named audio entries and, at Start, numbers them and builds
 * name-to-index and clip-to-index lookup tables; a static helper plays a clip once at a world
 * position.
 */
using UnityEngine;
using System.Collections.Generic;


public class SoundManager : MonoBehaviour {

	
	private static SoundManager inst;
	private PoolManager pm;

	public List<Audio> clips = new List<Audio> ();
	public Dictionary<string, int> idPool = new Dictionary<string, int> ();
	public Dictionary<AudioClip, int> clipPool = new Dictionary<AudioClip, int> ();


	void Start() {
		getInstance ();
		setupIDs ();
		pm = FindObjectOfType<PoolManager> ();
	}

	public void getInstance() {
		if (inst == null) {
			inst = FindObjectOfType<SoundManager> ();
		}
	}

	public static void PlaySFX(AudioClip clip, Vector3 position) {
		if (clip != null) {
			AudioSource.PlayClipAtPoint (clip, position);
		
		}
	}

	void MakeClipPool() {
		for (int i = 0; i < clips.Count; i++) {
			PoolManager.AddToAudioPool (clips [i].maxCount, clips [i].clip);
		}
	}

	[ContextMenu("setup IDs")]
	public void setupIDs() {
		
		// Clearing first lets the context-menu command run again safely, but Add still throws if
		// two entries share a name or a clip, or if a name or clip is null.
		idPool.Clear ();
		clipPool.Clear ();
		for (int i = 0; i < clips.Count; i++) {
			clips [i].id = i;
			idPool.Add (clips [i].name, i);
			clipPool.Add (clips [i].clip, i);
		}
	}
}


[System.Serializable]
public class Audio {
	public string name;
	public AudioClip clip;
	[Range(0, 1)]
	public float is3d;
	public int maxCount;
	public int id;
}
