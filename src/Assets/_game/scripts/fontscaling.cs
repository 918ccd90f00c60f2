using UnityEngine;

public class fontscaling : MonoBehaviour {
	
	int initialSize;
	
	void Start () {
		initialSize = GetComponent<GUIText>().fontSize;
		GetComponent<GUIText>().fontSize = initialSize*Screen.height/808; // scales the font relative to a reference screen height of 808
	}
	void Update () {
		GetComponent<GUIText>().fontSize = initialSize*Screen.height/808;
	}
}
