/*
 * Shows a popup announcing a newly opened feature. setLevel chooses a title and text for codes 10,
 * 12, 60 and 6028; any other code sets both labels to null. The button then takes the player to
 * that feature through the tab bar or a scene change, and always closes the popup.
 */
using UnityEngine;

/// <summary>
/// 系统开放时弹出  解锁FB10、开启竞技场、内丹系统开启
/// </summary>
public class NewSceneBehaviour : BaseMonoBehaviour {

    /// <summary>
    /// level = 60 内丹
    /// level = 12 竞技
    /// level = 10 peifu
    /// </summary>
    int level;

    AutoFindWidget afw;

    UILabel title;
    UILabel text;

    void Awake()
    {
        afw = AutoFindWidget.Get(gameObject);
        afw.setCallBack(ButtonOnclick);
        title = afw.MyGetComponentByName<UILabel>("title");
        text = afw.MyGetComponentByName<UILabel>("text");

    }

    /// <summary>
    /// The code is also stored for ButtonOnclick, so setLevel must be called before the button is
    /// pressed.
    /// </summary>
    public void setLevel(int level)
    {
        this.level = level;
        string title = null;
        string text = null;
        switch (level)
        {
            case 12:
                title = "竞技场开启";
                text = "群雄逐鹿，挑战各方英豪，还有机会获得丰厚奖励哦！";
                break;
            case 10:
                title = "新副本开启";
                text = "挑战无极限，大奖等你拿！";
                break;
            case 60:
                title = "内丹系统开启";
                text = "装备内丹，可以让伙伴变得更加强力哦！";
                break;
            //精英关卡
            case 6028:
                title = "精英关卡开启";
                text = "挑战精英关卡，丰厚奖励等你拿！";
                break;
        }
        this.text.text =text;
        this.title.text = title;
    }

    void ButtonOnclick(GameObject go)
    {
        // Makes sure the tab bar is active before a tab is lit or opened.
        if(!TabControllerBehaviour.TabUI.activeInHierarchy){
            TabControllerBehaviour.TabUI.SetActive(true);
        }
        switch (level)
        {
            case 10:
                TabControllerBehaviour.setLightOnTab(TabType.BATTLE, true);
                TabControllerBehaviour.ToTabView(TabType.BATTLE);
                break;
            case 12:
                  TabControllerBehaviour.setLightOnTab(TabType.HOME, true);
                    toSceneView("CXL_jingjichang");
                break;
            case 60:
                TabControllerBehaviour.setLightOnTab(TabType.HOME, true);
                  toSceneView("Cxl_liandan");
                break;
            //精英关卡
            case 6028:
                // Code 6028 jumps to one fixed stage given by these two IDs.
                GuanKaBehaviour.JumpGuanKa("16004", "5001");
                break;
        }
        // Closes the popup after every press, including for codes with no case.
        closeDlgDialog();
    }
}
