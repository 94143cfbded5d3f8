using UnityEngine;

/// <summary>
/// The mission a mission-select button starts, as an index into MissionController.missions.
/// </summary>
public class MissionIndex : MonoBehaviour {
	public int index;
}
