/*
 * Builds the screen where a selected fabao is upgraded by consuming other fabao. SetNowFabao must
 * run first to pick the target and build the candidate list; OnEnable then fills the header,
 * resets the preview values and loads the list. Ticking a list item adds or removes its experience
 * through ChangeExp, which moves the previewed level and attribute percentages that UpdateExp
 * displays. The upgrade button sends the target ID and the ticked IDs, and busiFinish copies the
 * returned level, experience and attributes into the target, deletes the consumed items and
 * rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FabaoUplvBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Static and shared across instances; holds only the consumable candidates built by
    /// SetNowFabao, and list row indices point into it.
    /// </summary>
    public static List<EquInfo> m_FabaoList = new List<EquInfo>();
    /// <summary>
    /// Items ticked for consumption; cleared whenever the list is rebuilt.
    /// </summary>
    private List<EquInfo> m_SelList = new List<EquInfo>();
    private UIScrollView listview;
    private UIGrid mGird;
    private LoopScrollView loopview;
    private UILabel fabao_lv1;
    private UILabel fabao_lv2;
    private UILabel fabao_chara1;     //法宝属性1
    private UILabel fabao_chara2;     //法宝属性2
    private UILabel tisheng_left1;
    private UILabel tisheng_left2;
    private UILabel fabao_exp_text;   //经验文本
    private UISprite fabao_exp_spr;   //经验条
    public static EquInfo m_SelFabao; //当前选中的法宝
    /// <summary>
    /// Threshold for the current previewed level, cached by UpdateExp and used as the divisor for
    /// the bar fill.
    /// </summary>
    private int next_exp;
    //界面
    private int Cur_Theory_Exp;              //传入的经验数
    private int Cur_Theory_Lv;               //面板上的等级
    private int Theory_Chara1;               //属性一
    private int Theory_Chara2;               //属性二
    
    public static string toviewName = "FH_zhuangbei";
    private AutoFindWidget m_afw;
    private int mDataCount;
    /// <summary>
    /// Number of row objects cloned from the template in InitList.
    /// </summary>
    private int mMaxShowCount = 40;
    private GameObject mTemplate;


    void OnEnable()
    {
        // FindObj runs on every enable, so reopening the screen re-reads m_SelFabao and clears any
        // earlier selection.
        FindObj();
    }

    /// <summary>
    /// 外部调用 设置toView
    /// </summary>
    /// <param name="name"></param>
    public static void SetToViewName(string name)
    {
        toviewName = name;
    }
    /// <summary>
    /// 设置当前选的法宝
    /// </summary>
    /// <param name="fbInfo"></param>
    public static void SetNowFabao(EquInfo fbInfo, List<EquInfo> list)
    {
        // Must be called before the screen is enabled, since FindObj reads m_SelFabao without a
        // null check.
        m_SelFabao = fbInfo;
        m_FabaoList.Clear();
        foreach (EquInfo temp in list)
        {
            // The target itself is excluded, as is any item whose GenID parses to a nonzero value;
            // an item with GenID "0" is listed, one with "3" is not.
            if (!temp.ID.Equals(m_SelFabao.ID) && Utils.str2Int(temp.GenID) == 0)
            {
                m_FabaoList.Add(temp);
            }
        }
    }
    private void autoFindView()
    {
        // Lookups run only once; later enables reuse the cached widgets and the click callback.
        if (m_afw == null)
        {
            m_afw = AutoFindWidget.Get(gameObject);
            m_afw.setCallBack(ButtonClick);
            listview = m_afw.MyGetComponentByName<UIScrollView>("ScrollView");
            mGird = m_afw.MyGetComponentByName<UIGrid>("Grid");
            fabao_lv1 = m_afw.MyGetComponentByName<UILabel>("fabao_lv1");
            fabao_lv2 = m_afw.MyGetComponentByName<UILabel>("fabao_lv2");
            fabao_chara1 = m_afw.MyGetComponentByName<UILabel>("fabao_chara1");
            fabao_chara2 = m_afw.MyGetComponentByName<UILabel>("fabao_chara2");
            tisheng_left1 = m_afw.MyGetComponentByName<UILabel>("tisheng_left1");
            tisheng_left2 = m_afw.MyGetComponentByName<UILabel>("tisheng_left2");
            fabao_exp_text = m_afw.MyGetComponentByName<UILabel>("lv_line_text");
            fabao_exp_spr = m_afw.MyGetComponentByName<UISprite>("lv_line_spr");
        }
    }
    /// <summary>
    /// 加载obj
    /// </summary>
    private void FindObj()
    {
        autoFindView();
        m_afw.MyGetComponentByName<UILabel>("fabao_name").text = m_SelFabao.EquName;
        m_afw.MyGetComponentByName<UISprite>("left_fabao_spr").spriteName = m_SelFabao.EquID;
        setEquKuangSprite(m_afw.MyGetComponentByName<UISprite>("left_fabao_bg"), m_SelFabao);
        ResetTheory();
        UpdateExp();
        // When AddAttributeType is "0" this background is hidden, and UpdateExp also leaves the
        // second attribute labels untouched.
        m_afw.MyGetComponentByName<UISprite>("zi_bg_3").gameObject.SetActive(m_SelFabao.AddAttributeType != "0");
        initListViewValue();
    }
    /// <summary>
    /// 更新经验条
    /// </summary>
    private void UpdateExp()
    {
        fabao_lv1.text = "LV." + Cur_Theory_Lv;
        fabao_lv2.text = "LV." + Cur_Theory_Lv;
        next_exp = MagicWeaponNextExp(Cur_Theory_Lv);
        // At level 10 or above the text shows 0 over the level-10 threshold, which
        // MagicWeaponNextExp maps to 100000000.
        if (Cur_Theory_Lv < 10)
        {
            fabao_exp_text.text = Cur_Theory_Exp.ToString() + "/" + next_exp.ToString();
        }
        else
        {
            fabao_exp_text.text = "0/" + MagicWeaponNextExp(10).ToString();
        }
        // Ratio of accumulated experience to the current threshold, e.g. 1500 of 3000 at level 1
        // fills half the bar.
        fabao_exp_spr.fillAmount = ((float)Cur_Theory_Exp) / ((float)next_exp);

        tisheng_left1.text = ZhuangBeiBehaviour.GetCharaTypeByNum(m_SelFabao.AttributeType) + "提升:";
        fabao_chara1.text = Theory_Chara1 + "%";
        if (m_SelFabao.AddAttributeType != "0")
        {
            tisheng_left2.text = ZhuangBeiBehaviour.GetCharaTypeByNum(m_SelFabao.AddAttributeType) + "提升:";
            fabao_chara2.text = Theory_Chara2 + "%";
        }
    }

    /// <summary>
    /// Experience is a running total compared against each level's threshold without being reduced,
    /// and every level crossed adds or removes the target's EquNum on both attribute percentages.
    /// Adding: level 1 with 2000 plus an item worth 1500 gives 3500, which passes 3000, so the
    /// level becomes 2 and stops below 5000. Removing that item gives 2000, below the level-1
    /// threshold of 3000, so the level returns to 1 and stops because the level-0 threshold is 0.
    /// </summary>
    private void ChangeExp(EquInfo info, bool isAdd)
    {
        int exp = MagicWeaponNum(Utils.str2Int(info.EquLevel),Utils.str2Int(info.GEquLevel));
        if (isAdd)
        {
            Cur_Theory_Exp += exp;
            // Levels 10 and above use a threshold of 100000000, so the loop only passes level 10
            // once the total reaches that.
            while (Cur_Theory_Exp >= MagicWeaponNextExp(Cur_Theory_Lv))
            {
                Cur_Theory_Lv++;
                Theory_Chara1 += Utils.str2Int(m_SelFabao.EquNum);
                Theory_Chara2 += Utils.str2Int(m_SelFabao.EquNum);
            }
        }
        else
        {
            Cur_Theory_Exp -= exp;
            while (Cur_Theory_Exp < MagicWeaponNextExp(Cur_Theory_Lv - 1))
            {
                Cur_Theory_Lv--;
                Theory_Chara1 -= Utils.str2Int(m_SelFabao.EquNum);
                Theory_Chara2 -= Utils.str2Int(m_SelFabao.EquNum);
            }
        }
    }
    /// <summary>
    /// 计算被吞噬法宝提供的经验
    /// </summary>
    /// <param name="_lv"></param>
    /// <param name="glevel"></param>
    /// <returns></returns>
    public static int MagicWeaponNum(int _lv, int glevel)
    {
        // Sums the thresholds of every level below _lv, halves the sum with integer division, then
        // adds a fixed bonus for five glevel values. For _lv 3 and glevel 45: 5000 + 3000 = 8000,
        // halved to 4000, plus 500 gives 4500. A _lv of 1 or less contributes nothing, leaving
        // only the bonus.
        int num = 0;
        while (_lv > 1)
        {
            num += MagicWeaponNextExp(_lv - 1);
            _lv--;
        }
        num /= 2;
        // Only exact matches earn a bonus; any other glevel, such as 30, adds nothing.
        switch (glevel)
        {
            case 25:
                num += 200;
                break;
            case 45:
                num += 500;
                break;
            case 65:
                num += 1000;
                break;
            case 85:
                num += 2000;
                break;
            case 100:
                num += 5000;
                break;
            default:
                break;
        }

        return num;
    }
    /// <summary>
    /// 法宝获得提升属性的经验增加值 没有升级
    /// </summary>
    /// <returns></returns>
    public static int MagicWeaponNextExp(int lv)
    {
        // Levels 0 to 9 have fixed thresholds; every other value, including 10 and negatives,
        // returns 100000000.
        switch (lv)
        {
            case 0: return 0;
            case 1: return 3000;
            case 2: return 5000;
            case 3: return 10000;
            case 4: return 20000;
            case 5: return 50000;
            case 6: return 100000;
            case 7: return 150000;
            case 8: return 250000;
            case 9: return 500000;
            default: return 100000000;
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="obj"></param>
    private void ButtonClick(GameObject obj)
    {
        string name = obj.name;
        switch (name)
        {
            case "jipin_spr_icon":
                // The icon's parent name is parsed as the index into m_FabaoList, the same naming
                // OnChangeItem relies on.
                int index = Utils.str2Int(obj.transform.parent.name);
                EquInfo info = m_FabaoList[index];
                // The checkmark, the selection list and the previewed experience change together
                // so they stay consistent.
                if (m_SelList.Contains(info))
                {
                    obj.transform.Find("gou_sp").gameObject.SetActive(false);
                    m_SelList.Remove(info);
                    ChangeExp(info, false);
                }
                else
                {
                    obj.transform.Find("gou_sp").gameObject.SetActive(true);
                    m_SelList.Add(info);
                    ChangeExp(info, true);
                }
                UpdateExp();
                break;
            
            case "btn_back":
                toSceneView(toviewName, false);
                break;
            case "fabaoshengji_shengji_btn":
                if (m_SelList.Count == 0)
                {
                    showToast("至少要选择选择一个法宝",null);
                    return;
                }
                string ids = string.Empty;
                foreach (EquInfo equ in m_SelList)
                {
                    ids = ids + equ.ID + ",";
                }
                // Drops the trailing comma, e.g. IDs 12 and 15 become "12,15"; the empty-selection
                // check above guarantees there is a character to remove.
                ids = ids.Substring(0, ids.Length - 1);
                showProcess();
                // The request carries the target ID and the joined consumed IDs; the reply is
                // handled in busiFinish.
                SendWCFRequest(4, 10, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { m_SelFabao.ID, ids });
                break;
        }
    }
    /// <summary>
    /// 重新计算理论值
    /// </summary>
    private void ResetTheory()
    {
        // Restores the previews from the target's stored fields, discarding the effect of any
        // ticked items.
        Cur_Theory_Exp = Utils.str2Int(m_SelFabao.exp);
        Cur_Theory_Lv = Utils.str2Int(m_SelFabao.EquLevel);
        Theory_Chara1 = Utils.str2Int(m_SelFabao.Attribute);
        Theory_Chara2 = Utils.str2Int(m_SelFabao.AddAttribute);
    }

    protected override void busiFinish(List<string> result)
    {
        // A first field of "0" leaves the target, the selection and the list unchanged.
        if (result[0].Equals("0"))
        {
            return;
        }
        // Fields 2 to 5 carry the new level, experience and both attribute values, written back
        // before the local equipment store is updated.
        m_SelFabao.EquLevel = result[2];
        m_SelFabao.exp = result[3];
        m_SelFabao.Attribute = result[4];
        m_SelFabao.AddAttribute = result[5];
        EquHelper.upDateEqu(m_SelFabao);

        if (Utils.str2Int(m_SelFabao.GenID) > 0)
        {
            Utils.setDiziNewValueByGenCodeId(m_SelFabao.GenCodeID);
        }

        // Previews are recomputed only after the new values are stored, so the panel shows the
        // saved state rather than the old preview.
        ResetTheory();
        UpdateExp();
        // Must run before initListViewValue, which clears m_SelList; each consumed item is deleted
        // from the store and dropped from the candidate list.
        foreach (EquInfo info in m_SelList)
        {
            EquHelper.deleteEquById(info.ID);
            m_FabaoList.Remove(info);
        }
        initListViewValue();
    }

    #region 加载列表  listview


    /// <summary>
    /// 初始化listview
    /// </summary>
    private void initListViewValue()
    {
        // Every rebuild starts with no ticks, and mDataCount fixes how many rows receive data.
        m_SelList.Clear();
        mDataCount = m_FabaoList.Count;
        StartCoroutine(UpdateView());
    }
    /// <summary>
    /// 更新当前视图
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateView()
    {
        // The row pool and LoopScrollView are created only on the first load; later loads just
        // refresh.
        if (mTemplate == null)
        {
            yield return StartCoroutine(InitList());
        }
        UpdateListView();
    }
    /// <summary>
    /// 初始化listview
    /// </summary>
    /// <returns></returns>
    IEnumerator InitList()
    {
        if (mTemplate != null)
        {
            yield break;
        }
        mTemplate = m_afw.MyGetComponentByName<Transform>("jipin_item").gameObject;
        for (int i = 0; i < mMaxShowCount; i++)
        {
            NGUITools.AddChild(mGird.gameObject, mTemplate);
        }

        LoopScrollView mLSV = mGird.gameObject.AddComponent<LoopScrollView>();
        // LoopScrollView is given this object and the method name OnChangeItem for refreshing rows
        // as they are reused.
        mLSV.Init(this.gameObject, "OnChangeItem", UIWidget.Pivot.Center);
    }
    /// <summary>
    /// 更改当前物体的实际序列号
    /// </summary>
    /// <param name="go"></param>
    void OnChangeItem(GameObject go)
    {
        int i = int.Parse(go.name);
        // Rows past the end of the data are left as they were.
        if (i >= mDataCount)
            return;

        addItemValue(go, i);
    }
    /// <summary>
    /// 更新列表
    /// </summary>
    void UpdateListView()
    {
        LoopScrollView mLSV = mGird.GetComponent<LoopScrollView>();
        mLSV.UpdateList(mDataCount);
        mGird.Reposition();
        mLSV.mScrollView.ResetPosition();

        // Only the first mDataCount rows are filled; the rest are not touched here.
        List<UIWidget> mItemList = mLSV.GetList();

        for (int i = 0; i < mItemList.Count; ++i)
        {
            GameObject go = mItemList[i].gameObject;
            if (i < mDataCount)
            {
                addItemValue(go, i);
            }
        }
    }
    /// <summary>
    /// 添加物品到item
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    void addItemValue(GameObject item, int index)
    {
        EquInfo info = m_FabaoList[index];
        AutoFindWidget mAuto = AutoFindWidget.Get(item);
        mAuto.setCallBack(ButtonClick);
        mAuto.MyGetComponentByName<UISprite>("jipin_spr_icon").spriteName = info.EquID;
        mAuto.MyGetComponentByName<UILabel>("Label").text = info.EquName;
        // Set from m_SelList so a reused row shows the right tick for its new item.
        mAuto.MyGetComponentByName<UISprite>("gou_sp").gameObject.SetActive(m_SelList.Contains(info));
        setEquKuangSprite(mAuto.MyGetComponentByName<UISprite>("jipin_spr_kuang"), info);
    }

    #endregion
}
