using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's buy dialog (ZBH_Buy_Success): the shop sets SelectGoods, the item to buy, and
/// Source, its own object. The player picks how many ("jian_btn" / "jia_btn", at least 1, at most
/// what the gold pays for and MaxNum) and "sure_btn" buys them; the gold and the bag change, and
/// Source gets UpdateGoodsNum with the item. "exit_btn" closes the dialog.
/// </summary>
public class buy_goods : BaseMonoBehaviour
{
    private const int MaxNum = 99;

    public GoodsInfo SelectGoods;
    public GameObject Source;

    private int mNum = 1;
    private UILabel num_lbl;
    private UILabel price_lbl;

    void Start()
    {
        Transform tf = transform;
        SetImage(tf.Find("icon").GetComponent<UISprite>(), Good_IconAtlas, SelectGoods.ImageID);
        tf.Find("name_lbl").GetComponent<UILabel>().text = SelectGoods.name;
        num_lbl = tf.Find("num_lbl").GetComponent<UILabel>();
        price_lbl = tf.Find("price_lbl").GetComponent<UILabel>();
        GetEventListener(tf.Find("jian_btn").gameObject).onClick = ButtonClick;
        GetEventListener(tf.Find("jia_btn").gameObject).onClick = ButtonClick;
        GetEventListener(tf.Find("sure_btn").gameObject).onClick = ButtonClick;
        GetEventListener(tf.Find("exit_btn").gameObject).onClick = ButtonClick;
        ShowNum();
    }

    private int MaxBuyNum()
    {
        if (SelectGoods.GoodsPrice <= 0)
        {
            return MaxNum;
        }
        return Mathf.Clamp(getGold() / SelectGoods.GoodsPrice, 1, MaxNum);
    }

    private void ShowNum()
    {
        num_lbl.text = mNum.ToString();
        price_lbl.text = (SelectGoods.GoodsPrice * mNum).ToString();
    }

    private void ButtonClick(GameObject go)
    {
        switch (go.name)
        {
            case "jian_btn":
                mNum = Mathf.Max(1, mNum - 1);
                ShowNum();
                break;
            case "jia_btn":
                mNum = Mathf.Min(MaxBuyNum(), mNum + 1);
                ShowNum();
                break;
            case "sure_btn":
                if (SelectGoods.GoodsPrice * mNum > getGold())
                {
                    showToast("主公灵石不足，赶快去充值吧！");
                    return;
                }
                showProcess();
                SendWCFRequest(ServiceType.SHOP_1, 8, getGroupIdInt(), getMacAddress(), new string[] { SelectGoods.ID, mNum.ToString() });
                break;
            case "exit_btn":
                closeDlgDialog(null);
                break;
        }
    }

    protected override void busiFinish(List<string> result)
    {
        setGold(SelectGoods.GoodsPrice * mNum, false);
        GoodsHelper.UpDateGoodsByChangeNum(SelectGoods.ID, mNum, true);
        SelectGoods.GoodsNum = GoodsHelper.GetGoodNumByID(SelectGoods.ID).ToString();
        showToast("购买成功");
        if (Source != null)
        {
            Source.SendMessage("UpdateGoodsNum", SelectGoods, SendMessageOptions.DontRequireReceiver);
        }
        closeDlgDialog(null);
    }
}
