/*
 * Hooks a row of scene buttons to one shared click handler and reads ten input labels. Each button
 * sends a server request with a different second code (1 to 7), carrying the text of its own
 * inputs plus the group id and MAC address. The return button instead switches to tab 0. Start
 * must run before any click, because it fills the input array that ButtonClick reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AddTest : BaseMonoBehaviour
{
		/// <summary>
		/// Filled in Start: slot i holds the label under the scene object named Input_(i+1).
		/// </summary>
		private UILabel[] input;
	private GameObject button_renwu;
	private GameObject button_equ;
	private GameObject button_skill;
	private GameObject button_wupin;
	private GameObject button_minge;
	private GameObject button_daoju;
	private GameObject button_return;
		private static Dictionary<string, int> uq;

	// Use this for initialization
	void Start ()
	{
		button_return = GameObject.Find ("Button_return").gameObject;
		// ButtonClick tells buttons apart only by GameObject name, so these scene names must match
		// its switch cases.
		UIEventListener.Get (button_return.gameObject).onClick = ButtonClick;  
		button_renwu = GameObject.Find ("Button_renwu").gameObject;
		UIEventListener.Get (button_renwu.gameObject).onClick = ButtonClick;  
		button_equ = GameObject.Find ("Button_equ").gameObject;
		UIEventListener.Get (button_equ.gameObject).onClick = ButtonClick;  
		button_skill = GameObject.Find ("Button_skill").gameObject;
		UIEventListener.Get (button_skill.gameObject).onClick = ButtonClick;  
		button_wupin = GameObject.Find ("Button_wupin").gameObject;
		UIEventListener.Get (button_wupin.gameObject).onClick = ButtonClick;  
		button_minge = GameObject.Find ("Button_minge").gameObject;
		UIEventListener.Get (button_minge.gameObject).onClick = ButtonClick;  
		button_daoju = GameObject.Find ("Button_daoju").gameObject;
		UIEventListener.Get (button_daoju.gameObject).onClick = ButtonClick;  
		// No field keeps this button; its listener is attached directly.
		UIEventListener.Get (GameObject.Find ("Button_dengji")).onClick = ButtonClick;

		input = new UILabel[10];
		for (int i = 0; i < 10; i++) {
			input [i] = GameObject.Find ("Input_" + (i + 1)).GetComponentInChildren<UILabel> ();
		}
		// Fills the last input with the current role id. Button_dengji sends this slot first.
		input [9].text = ApplicationData.MenPaiInfo.roleId;
	}
	
	void ButtonClick (GameObject obj)
	{

		// Every payload is built on every click, from the label text at that moment, whichever
		// button was pressed.
		string[] renwu = new string[] {input [0].text};
		string[] equ = new string[]{input [1].text};
		string[] skill = new string[]{input [2].text};
		string[] wupin = new string[] {input [3].text, input [4].text};
		string[] minge = new string[] {input [5].text};
		// Joins inputs 7 and 8 with "*" into one entry, so "1001" and "5" become "1001*5".
		string[] daoju = new string[]{ input [6].text + "*" + input [7].text};

		string btnName = obj.name;
		// The progress indicator is skipped only for the return button.
		if (!btnName.Equals ("Button_return")) {
			showProcess ();
		}
		int groupid = Utils.str2Int (getGroupId ());
		string mac = getMacAddress ();
		switch (btnName) {
		case "Button_renwu":
			SendWCFRequest (0, 1, groupid, mac, renwu);
				break;
		case "Button_equ":
			SendWCFRequest (0, 2, groupid, mac, equ);
			break;
		case "Button_skill":
				SendWCFRequest (0, 3, groupid, mac, skill);
			break;
		case "Button_wupin":
			SendWCFRequest (0, 4, groupid, mac, wupin);
			break;
		case "Button_minge":
			SendWCFRequest (0, 5, groupid, mac, minge);
			break;
		case "Button_daoju":
			SendWCFRequest (0, 6, groupid, mac, daoju);
			break;
		case "Button_dengji":
			// Sends the role id slot (input 9) before input 8.
			SendWCFRequest (0, 7, groupid, mac, new string[]{input [9].text, input [8].text});
			break;
		case "Button_return":
			TabControllerBehaviour.ToTabView (0);
			break;
			default:
				break;
			}
		}

	/// <summary>
	/// Ignores the result list and shows a success toast with no callback.
	/// </summary>
	protected override void busiFinish (List<string> result)
	{
		showToast ("添加成功！",null);

	}
}
