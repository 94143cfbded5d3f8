/*
 * Static text sink. Awake records the latest instance, SetText replaces its text and AddText
 * appends a new line. Both do nothing while no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Console : MonoBehaviour {
	public Text text;
	public static Console inst;

	// Use this for initialization
	void Awake () {
		inst = this;
	}
	
	public static void SetText(string str){
		if(inst==null) return;
		inst.text.text = str;
	}
	
	public static void AddText(string str){
		if(inst==null) return;
		inst.text.text += "\n"+str;
	}
}
