/*
 * Drives first-launch prompts from integer flags stored in DataStorage. checkTutorial loads the
 * Tutorial scene once and records that it ran. Three seconds after Start, the rate prompt is
 * pushed once, but only after the tutorial flag has been set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public UIManager um;
    List<bool> unlockedMissions = new List<bool>();

    public enum HeliFields
    {
        mobility,
        armore,
        damage
    }

    void checkRateIt()
    {
        if (DataStorage.GetIntData(DataStorage.DataNames.tutorial) > 0 && DataStorage.GetIntData(DataStorage.DataNames.rateIt) <= 0)
        {
            // The flag is set before the UI is pushed, so the prompt can never show twice.
            DataStorage.SetIntData(DataStorage.DataNames.rateIt, 1);
            um.pushUI(um.rateUI);
        }
    }

    public void checkTutorial()
    {
        if (DataStorage.GetIntData(DataStorage.DataNames.tutorial) <= 0)
        {
            startTutorialMission();
            DataStorage.SetIntData(DataStorage.DataNames.tutorial, 1);
        }
    }

    public void startTutorialMission()
    {
        SceneManager.LoadScene("Tutorial");
    }

	// Use this for initialization
	void Start ()
    {
        Invoke("checkRateIt", 3);
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
