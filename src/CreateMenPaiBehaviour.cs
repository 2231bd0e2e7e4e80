using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The name dialog (DQ_create_MenPai): with isCreateMenPai it names and creates a new player from
/// the model chosen on the character-creation screen; otherwise it renames the current player.
/// The random button fills in a name made by Utils.getMenpaiName. mCall gets the name once the
/// server has taken it.
/// </summary>
public class CreateMenPaiBehaviour : BaseMonoBehaviour
{
    /// <summary>(1,3) creates the player, (1,4) renames it, after (1,1) sign-in and (1,2) the player's data.</summary>
    private const int CreateCmd = 3;
    private const int RenameCmd = 4;

    public bool isCreateMenPai;

    public PublicFuntion.CallGetString mCall;

    private UIInput name_input;

    private string sel_name;

    public void showMenPaiDialog()
    {
        name_input = transform.Find("auto/Input").GetComponent<UIInput>();
        name_input.value = Utils.getMenpaiName();
        GetEventListener(transform.Find("auto/random_btn").gameObject).onClick = delegate(GameObject go)
        {
            name_input.value = Utils.getMenpaiName();
        };
        GetEventListener(transform.Find("auto/btn_sure").gameObject).onClick = delegate(GameObject go)
        {
            sendName();
        };
        GetEventListener(transform.Find("auto/close_btn").gameObject).onClick = delegate(GameObject go)
        {
            closeDialog(gameObject);
        };
    }

    private void sendName()
    {
        sel_name = name_input.value.Trim();
        if (sel_name.Equals(string.Empty))
        {
            showToast("请输入名字！");
            return;
        }
        if (doFilter(sel_name))
        {
            showToast("名字中含有非法字符！");
            return;
        }
        showProcess();
        if (isCreateMenPai)
        {
            SendWCFRequest(1, CreateCmd, 0, getMacAddress(), ApplicationData.UName, ApplicationData.PWd, sel_name, ChooseGenBehaviour.sel_GenId);
        }
        else
        {
            SendWCFRequest(1, RenameCmd, getGroupIdInt(), getMacAddress(), sel_name);
        }
    }

    /// <summary>A new player's reply holds its group id in the third field, as the sign-in's does.</summary>
    protected override void busiFinish(List<string> result)
    {
        if (isCreateMenPai)
        {
            ApplicationData.MenPaiInfo = new MenpaiInfo(result[2]);
        }
        ApplicationData.MenPaiInfo.groupName = sel_name;
        if (mCall != null)
        {
            mCall(sel_name);
        }
        closeDialog(gameObject);
    }
}
