using UnityEngine;

/// <summary>
/// A point of a PathMaker's path (its children, in order). An enemy halts stay seconds on it.
/// </summary>
public class PathNode : MonoBehaviour {
	public float stay;
	public bool stayOnLoop;

	public Vector3 pos {
		get { return transform.position; }
	}
}
