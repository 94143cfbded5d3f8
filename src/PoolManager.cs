using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab (or one audio clip) that PoolManager hands out and takes back.
/// </summary>
public class Pool {
	public Object key;
	public List<PoolObject> objects = new List<PoolObject>();

	public Pool(Object _key){
		key = _key;
	}
}

/// <summary>
/// Reuses bullets, effects, enemies and audio sources: Fetch hands out an unused copy (making one
/// when none is free) and Drawn puts it back inactive.
/// </summary>
public class PoolManager : MonoBehaviour {

	private static PoolManager inst;
	private List<Pool> pools = new List<Pool>();

	static void getInstance(){
		if (inst == null) {
			inst = FindObjectOfType<PoolManager> ();
		}
	}

	private Pool getPool(Object _key){
		Pool pool = pools.Find (p => p.key == _key);
		if (pool == null) {
			pool = new Pool (_key);
			pools.Add (pool);
		}
		return pool;
	}

	private PoolObject makeObject(Pool _pool, PoolObject _prefab, Vector3 _pos, Quaternion _rot){
		PoolObject po = Instantiate (_prefab, _pos, _rot);
		po.pool = _pool;
		_pool.objects.Add (po);
		return po;
	}

	public static PoolObject Fetch(PoolObject _prefab, Vector3 _pos, Quaternion _rot){
		if (_prefab == null) {
			return null;
		}
		getInstance ();
		Pool pool = inst.getPool (_prefab);
		PoolObject po = pool.objects.Find (o => o != null && !o.used);
		if (po == null) {
			po = inst.makeObject (pool, _prefab, _pos, _rot);
		} else {
			po.transform.position = _pos;
			po.transform.rotation = _rot;
		}
		po.used = true;
		po.gameObject.SetActive (true);
		return po;
	}

	/// <summary>
	/// Returns false for an object that no pool owns, leaving it to the caller.
	/// </summary>
	public static bool Drawn(PoolObject _po){
		if (_po == null || _po.pool == null) {
			return false;
		}
		_po.used = false;
		_po.gameObject.SetActive (false);
		return true;
	}

	/// <summary>
	/// Makes one inactive copy of each wave's enemy and returns how many enemies the current
	/// mission sends in all.
	/// </summary>
	public static int PoolMissionObjrcts(MissionController _mc){
		getInstance ();
		int count = 0;
		Wave[] waves = _mc.missions [MissionController.missionIndex].waves;
		for (int i = 0; i < waves.Length; i++) {
			count += waves [i].maxCount;
			Pool pool = inst.getPool (waves [i].enemy);
			if (pool.objects.Count == 0) {
				inst.makeObject (pool, waves [i].enemy, Vector3.zero, Quaternion.identity).gameObject.SetActive (false);
			}
		}
		return count;
	}

	public static void AddToAudioPool(int _count, AudioClip _clip){
		getInstance ();
		Pool pool = inst.getPool (_clip);
		for (int i = 0; i < _count; i++) {
			GameObject go = new GameObject (_clip.name);
			PoolObject po = go.AddComponent<PoolObject> ();
			po.audioSource = go.AddComponent<AudioSource> ();
			po.audioSource.clip = _clip;
			po.pool = pool;
			pool.objects.Add (po);
			go.SetActive (false);
		}
	}
}
