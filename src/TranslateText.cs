using UnityEngine;
using UnityEngine.UI;

public class TranslateText : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		Text t = GetComponent<Text> ();
		if (t != null) {
			t.font = LanguageManager.GetFont ();
	
			t.text = LanguageManager.Translate (t.text);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
