/*
 * Closes this dialog when either its own object or the AutoScale/button_close child is clicked,
 * with both routed to one handler.
 */
using UnityEngine;

public class KeFuBehaviour : BaseMonoBehaviour
{
	private void Awake()
	{
		base.GetEventListener(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.ButtonClick);
		base.GetEventListener(base.transform.Find("AutoScale/button_close").gameObject).onClick = new UIEventListener.VoidDelegate(this.ButtonClick);
	}

	private void ButtonClick(GameObject obj)
	{
		this.closeDlgDialog(null);
	}
}
