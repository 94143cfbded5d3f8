/// <summary>
/// One mission's waves; MissionController.missions holds one per mission button.
/// </summary>
[System.Serializable]
public class Mission {
	public Wave[] waves;
}
