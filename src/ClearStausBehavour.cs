using UnityEngine;

/// <summary>
/// Sits on Public_UI and sends the small status updates that screens fire and forget, so their
/// replies don't reach the sending screen's own busiFinish.
/// </summary>
public class ClearStausBehavour : BaseMonoBehaviour
{
    /// <summary>
    /// Clears a kind of "new" marker on the server (1: the new heroes of addNewGenStr) once the
    /// screen showing them closes.
    /// </summary>
    public void sendClearStausRequest(int type)
    {
        SendWCFRequest(3, 13, getGroupIdInt(), getMacAddress(), new string[] { type.ToString() });
    }

    /// <summary>
    /// Sends the packed state of MenpaiInfo.zhiYinSendStr (the guide's progress, and the cooldowns
    /// and counts a screen has just changed) as the tab bar does, but leaves the current guide step
    /// as it is.
    /// </summary>
    public void SendZhiYinResquest()
    {
        SendWCFRequest(3, 14, getGroupIdInt(), getMacAddress(), new string[] { ApplicationData.MenPaiInfo.zhiYinSendStr });
    }
}
