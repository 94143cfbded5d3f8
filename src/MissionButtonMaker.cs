/*
 * Builds the mission selection grid when the scene starts. It clones the pack template packCount
 * times and fills each pack with 21 numbered buttons cloned from the button template, showing only
 * one pack at a time. Buttons up to the stored last unlocked mission start that mission when
 * clicked, and later ones show an error popup instead. The total number of buttons is passed to
 * MissionController as LastMission. The index of the shown pack is saved so the menu reopens on
 * the same pack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionButtonMaker : MonoBehaviour {

    public GameObject nextButton;
    public GameObject prevButton;

    public GameObject buttonRef;
    public GameObject packRef;
    public Transform packsT;
    public List<int> bossLevels = new List<int>();

    public int packCount = 1;

    int lastMission = 1;
    public int index;
    List<GameObject> packs = new List<GameObject>();
    // Use this for initialization
    void Start () {
        lastMission = DataStorage.GetIntData(DataStorage.DataNames.lastMission);
        index = DataStorage.GetIntData(DataStorage.DataNames.lastMissionPack);
        // buttonIndex keeps counting across all packs, so with packCount 2 the second pack holds
        // indices 21 to 41, labelled 22 to 42.
        int buttonIndex = 0;
        // The template is active only while it is being cloned, so the copies start active; it is
        // hidden again after the loop.
        buttonRef.SetActive(true);
        for (int a = 0; a < packCount; a++)
        {
            GameObject pack = Instantiate<GameObject>( packRef);
            packs.Add(pack);
            pack.transform.SetParent(packsT);
            pack.GetComponent<RectTransform>().localPosition = Vector3.zero;
            pack.transform.localScale = Vector3.one;
            for (int b = 0; b < 21; b++)
            {
                GameObject temp = Instantiate<GameObject>(buttonRef);
                temp.transform.SetParent(pack.transform);
                temp.transform.localScale = Vector3.one;
                Button b1 = temp.GetComponent<Button>();
                temp.transform.GetChild(0).GetComponent<Text>().text = ((buttonIndex + 1).ToString());

                temp.GetComponent<MissionIndex>().index = buttonIndex;

                b1.transform.SetSiblingIndex(buttonIndex);

                // Find returns the default 0 when no entry matches, so this test is true only for
                // a listed index above zero. Child 1 is then coloured red along with the label.
                if (bossLevels.Find(delegate (int bl) { return bl == buttonIndex; }) > 0)
                {
                    temp.transform.GetChild(0).GetComponent<Text>().color = Color.red;
                    b1.transform.GetChild(1).GetComponent<Image>().color = Color.red;
                }
                // The comparison includes lastMission itself, so with lastMission 3 the buttons at
                // indices 0 to 3 (labels 1 to 4) are playable. Playable buttons hide child 1, and
                // locked buttons hide child 0 instead.
                if (buttonIndex <= lastMission)
                {
                    b1.transform.GetChild(1).gameObject.SetActive(false);
                    b1.onClick.AddListener(
                        delegate {
                            startMission(b1.transform);
                        }
                    );
                }
                else
                {
                    b1.transform.GetChild(0).gameObject.SetActive(false);
                    b1.onClick.AddListener(
                        delegate {
                            lockMissionError();
                        }
                    );
                }
                buttonIndex++;
            }

            pack.SetActive(false);
        }

        // LastMission gets the total number of buttons made, for example 21 × packCount. EndGame
        // compares the finished mission index with this value.
        MissionController.LastMission = buttonIndex;
        buttonRef.SetActive(false);
        print(index);
        if (packs.Count > 0)
        {
            packs[index].SetActive(true);
        }
    

        // A step of 0 keeps the restored pack but still refreshes the arrow buttons and saves the
        // index again.
        changeToPack(0);
    }

    public void startMission(Transform _t)
    {
        if (FuelDispenser.Fuel > 0)
        {
            UIManager.UseFuel();
            print("mission Index :" + _t.GetComponent<MissionIndex>().index);
            MissionController.missionIndex = _t.GetComponent<MissionIndex>().index;
            UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
        }
        else
        {
            UIManager.ShowFuelPopup();
        }
    }

    void lockMissionError() {
        print("test");
        UIManager.ShowCointPopup(LanguageManager.Translate("! ﺪﺷﺎﺑ ﻩﺪﺷ ﺯﺎﺑ ﺪﯾﺎﺑ ﻞﺒﻗ ﻪﻠﺣﺮﻣ"));
    }
    /// <summary>
    /// dir is the step: -1 or +1 from the arrow buttons, 0 from Start. The new index is saved
    /// before its pack is shown. Afterwards the previous arrow is hidden on the first pack and the
    /// next arrow on the last pack.
    /// </summary>
    public void changeToPack(int dir)
    {
        if (index >= 0 && index <= packCount - 1)
        {
            prevButton.SetActive(true);
            nextButton.SetActive(true);
            packs[index].SetActive(false);
            index = Mathf.Clamp(index + dir, 0, packCount);
            print(index);
            DataStorage.SetIntData(DataStorage.DataNames.lastMissionPack, index);
            packs[index].SetActive(true);
        }
        if (index == 0)
        {
            prevButton.SetActive(false);
        }
        if (index == packCount - 1)
        {
            nextButton.SetActive(false);
        }
    }
}
