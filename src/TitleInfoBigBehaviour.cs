/*
 * Wires a click handler onto the scene object named TitleInfo_big at start, and a click on it
 * opens the FH_BaseInfo_Dialog prefab from the Prefabs folder.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitleInfoBigBehaviour : BaseMonoBehaviour {

	private GameObject popdialog;

	private static Dictionary<string, int> dialogCounts;

	void Start () {
		this.GetEventListener(GameObject.Find("TitleInfo_big")).onClick = ButtonClick;
	}

	void ButtonClick(GameObject obj) {
		switch(obj.name) {
			case "TitleInfo_big":
				showDialog("FH_BaseInfo_Dialog", "Prefabs/", true);
				break;
		}
	}
}
