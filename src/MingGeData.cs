/*
 * UI helpers for MingGeInfo items. NdTypeData maps attribute type numbers 1–9 to names.
 * NdControlGet fills labels and sprites under one transform from a MingGeInfo. NDUpdateData
 * derives upgrade numbers from a MingGeInfo and writes them to labels that the caller assigns.
 */
using System;
using UnityEngine;

public class NdTypeData
{
    /// <summary>
    /// Indexed by KismetType minus one, so type "1" gives the first name and "9" the last.
    /// </summary>
    public static String[] ndShuXing = { "血量", "攻击", "物防", "内力", "格挡", "绝技", "闪避", "暴击", "法防" };
}

public class NdControlGet
{
    /// <summary>
    /// Must be set with setTransform before any other member is used, since every lookup is
    /// relative to it.
    /// </summary>
    Transform mTf;
    public void setTransform(Transform tf)
    {
        mTf = tf;
    }

    public string getSpriteNameByID(string id)
    {
        // The sprite name is the id with "_1" appended, so "1005" becomes "1005_1".
        return id + "_1";
    }

    public string getPinZhiName(string pz)
    {
        // KismetLV "1" to "5" maps to a quality name. Any other value gives an empty string, so
        // the label shows only its prefix.
        switch (pz)
        {
            case "1":
                return "仙丹";
            case "2":
                return "圣丹";
            case "3":
                return "玄丹";
            case "4":
                return "灵丹";
            case "5":
                return "废丹";
            default:
                return String.Empty;
        }
    }

    public string getShuXingName(MingGeInfo mgi)
    {
        int shuXingFlag = Utils.str2Int(mgi.KismetType);
        // Converts KismetType with Utils.str2Int and subtracts one to get the array index.
        return NdTypeData.ndShuXing[shuXingFlag - 1];
    }
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="mgi"></param>
    public void setNdData(MingGeInfo mgi)
    {
        setNdName(mgi.KismetName);
        setNdPinZhi(getPinZhiName(mgi.KismetLV));
        setNdAttribute(mgi);
        setNdJieJi(mgi.Kismetgrade);
        getNdIcon().spriteName = getSpriteNameByID(mgi.KismetID);
        // If there is no genName child, nothing is shown. If there is one, it is hidden for a null
        // or empty GenID; otherwise it shows the name looked up in DBData.Dizi_Base_Dics.
        Transform fu_tf = mTf.FindChild("genName");
        if (fu_tf != null)
        {
            if (mgi.GenID == null || mgi.GenID.Equals(String.Empty))
            {
                fu_tf.gameObject.SetActive(false);
            }
            else
            {
                fu_tf.gameObject.SetActive(true);
                mTf.FindChild("genName").GetComponent<UILabel>().text = "装备于" + DBData.Dizi_Base_Dics[mgi.GenID].GenName;
            }
        }
    }

    public void setNdInfoData(MingGeInfo mgi)
    {
        getNdInfoIcon().spriteName = getSpriteNameByID(mgi.KismetID);
        // Fills the info window, whose quality label is named "pinZhi", whereas setNdPinZhi writes
        // to "pinJi".
        mTf.FindChild("name").GetComponent<UILabel>().text = String.Format("{0}", mgi.KismetName);
        mTf.FindChild("pinZhi").GetComponent<UILabel>().text = String.Format("品质:{0}", getPinZhiName(mgi.KismetLV));
        mTf.FindChild("jieJi").GetComponent<UILabel>().text = String.Format("阶级:{0}阶", mgi.Kismetgrade);
        mTf.FindChild("miaoShu").GetComponent<UILabel>().text = String.Format("增加小伙伴{0}:{1}", getShuXingName(mgi), mgi.KismetValue);
    }
    //====================列表======================
    public UISprite getLdIcon()
    {
        return mTf.FindChild("icon").GetComponent<UISprite>();
    }

    public UILabel getLdLv()
    {
        return mTf.FindChild("lvLabel").GetComponent<UILabel>();
    }

    public UILabel getLdName()
    {
        return mTf.FindChild("nameLabel").GetComponent<UILabel>();
    }

    //====================基本信息，强化==============
    public UISprite getNdIcon()
    {
        return mTf.Find("iconBack/icon").GetComponent<UISprite>();
    }

    public GameObject getNdIconGo()
    {
        return mTf.FindChild("iconBack").gameObject;
    }
    public GameObject getNdShengJiGo()
    {
        return mTf.FindChild("shengJi").gameObject;
    }
    public void setNdName(String name)
    {
        // The NGUI colour tags show the caption in black and the value in brown.
        mTf.FindChild("name").GetComponent<UILabel>().text = String.Format("[000000]名称: [8f3f00]{0}", name);
    }
    public void setNdPinZhi(String pz)
    {
        mTf.FindChild("pinJi").GetComponent<UILabel>().text = String.Format("[000000]品级: [8f3f00]{0}", pz);
    }
    public void setNdAttribute(MingGeInfo mgi)
    {
        mTf.FindChild("attribute").GetComponent<UILabel>().text = String.Format("[000000]属性 :[8f3f00]{0}+{1}", getShuXingName(mgi), mgi.KismetValue);
    }

    public void setNdJieJi(String jj)
    {
        mTf.FindChild("jieJi").GetComponent<UILabel>().text = String.Format("[000000]阶级: [8f3f00]{0}阶", jj);
    }

    //====================基本信息,信息窗===============
    public UISprite getNdInfoIcon()
    {
        // Uses the same child path as getNdIcon.
        return mTf.Find("iconBack/icon").GetComponent<UISprite>();
    }

    public GameObject getNdInfoClose()
    {
        return mTf.FindChild("tuiChu").gameObject;
    }

    public GameObject getNdInfoShengJie()
    {
        return mTf.FindChild("shengJie").gameObject;
    }

    public GameObject getNdInfoInfoClose()
    {
        return mTf.FindChild("closeButton").gameObject;
    }

}

public class NDUpdateData
{
    public int curExp;//当前持有的经验
    public int curLv;//目前的强化等级
    public int curValue;
    public int nextExp;//下一级所需要的经验
    public int valueBase;
    public int expBase;
    public MingGeInfo curMgi;
    /// <summary>
    /// The caller must assign these three labels before calling setJieJi, setDangQian or
    /// setNextJieJi.
    /// </summary>
    public UILabel _curShuXing;
    public UILabel _nextShuXing;
    public UILabel _curJieJi;
    /// <summary>
    /// A missing KismetEXP counts as 0. valueBase is KismetValue divided by the grade using integer
    /// division, so value 30 at grade 3 gives 10 per grade. nextExp comes from Utils.calMinggeExp
    /// using the grade and the expBase for the item's KismetLV.
    /// </summary>
    public void SetMgi(MingGeInfo mgi)
    {
        curMgi = mgi;
        curExp = Utils.str2Int(mgi.KismetEXP == null ? "0" : mgi.KismetEXP);
        curLv = Utils.str2Int(mgi.Kismetgrade);
        curValue = Utils.str2Int(mgi.KismetValue);//当前属性
        valueBase = Utils.str2Int(mgi.KismetValue) / curLv;//属性增加值
        expBase = Utils.getMinggeExp(mgi.KismetLV);//基本的增加所需的经验
        nextExp = Utils.calMinggeExp(Utils.str2Int(mgi.Kismetgrade), expBase);
    }

    public void setJieJi(String str)
    {
        _curJieJi.text = "阶级: " + str;
    }

    public void setDangQian(String str)
    {
        _curShuXing.text = "当前: " + str;
    }

    public void setNextJieJi(String str)
    {
        _nextShuXing.text = "下一阶: " + str;
    }
}
