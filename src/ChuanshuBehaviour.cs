using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The letters panel (ZENRIDEX_ChuanShu), added under Public_UI by the home screen. It asks for the
/// player's letters (3,5: the number follows the friends' letters sent with 3,2), lists those that
/// ChuanshuSAXHandler reads, one row a letter with its title, content and time, under
/// "Scroll View/Grid". Its "exit_btn" closes it; mCall then runs, so the opener can refresh what
/// the letters changed (the unread count behind the home's hint).
/// </summary>
public class ChuanshuBehaviour : BaseMonoBehaviour
{
    public PublicFuntion.CallGetNull mCall;

    void Awake()
    {
        GetEventListener(transform.Find("exit_btn").gameObject).onClick = OnExit;
    }

    void Start()
    {
        SendWCFRequest(3, 5, getGroupIdInt(), getMacAddress(), null);
    }

    protected override void busiFinish(List<string> result)
    {
        List<ChuanShuInfo> list = ChuanshuSAXHandler.GetResult(result);
        Transform grid = transform.Find("Scroll View/Grid");
        for (int i = 0; i < list.Count; i++)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, Resources.Load<GameObject>("Prefabs/ZENRIDEX_ChuanShu_item"));
            item.name = Utils.getFourStrByZero(i);
            item.transform.Find("title").GetComponent<UILabel>().text = list[i].Title;
            item.transform.Find("content").GetComponent<UILabel>().text = list[i].Content;
            item.transform.Find("time").GetComponent<UILabel>().text = list[i].Time;
        }
        grid.GetComponent<UIGrid>().Reposition();
    }

    private void OnExit(GameObject go)
    {
        if (mCall != null)
        {
            mCall();
        }
        Destroy(gameObject);
    }
}
