/*
 * Freezes time and pauses the mission at Start, then hides one tutorial page and shows the next on
 * each nextTutorial call. After the last page it restores time, hides the parent and starts the
 * first wave.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

	public GameObject tutorialParent;
	public GameObject[] tutorials;
	private int tutorialIndex = 0;
	public MissionController mc;

	void Start () 
	{

		Time.timeScale = 0;
		MissionController.Paused = true;
	}

	public void nextTutorial()
	{
		tutorials [tutorialIndex].SetActive (false);
		tutorialIndex++;
		if (tutorialIndex >= tutorials.Length) {
			Time.timeScale = 1;
			MissionController.Paused = false;
		
			tutorialParent.SetActive (false);
			mc.firstWave ();
		} else
		{
			tutorials [tutorialIndex].SetActive (true);
		}
	}
}
