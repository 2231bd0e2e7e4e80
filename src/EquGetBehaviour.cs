/*
 * Shows the stages whose GetThing or GetThing2 lists contain the selected equipment, and lets the
 * player jump to any stage that is open. The static setters store the back-target view name and
 * the selected EquInfo before the panel is enabled. OnEnable calls InitView, which fills the
 * header and then has doThenlogic build one grid row per stage from the cached GuanKaDuiyingDics.
 * justGuankaOpen decides whether each row's button is active. ButtonClick finds a clicked row's
 * entry in gkdy_list from the row's name and calls GuanKaBehaviour.JumpGuanKa, or returns to
 * toviewname.
 */
using UnityEngine;
using System.Collections.Generic;
public class EquGetBehaviour : BaseMonoBehaviour {

    /// <summary>
    /// Static so SetToViewName can set it before any instance exists; only the back button reads
    /// it.
    /// </summary>
    private static string toviewname;
    private Transform trans;
    /// <summary>
    /// Must be set through SetSelEqu before the object is enabled, because OnEnable reads it right
    /// away.
    /// </summary>
    private static EquInfo m_SelEqu;
    private UIGrid mGrid;
    private GameObject tishilbl;
    /// <summary>
    /// Holds the entries for the current rows in row order; ButtonClick depends on row i matching
    /// entry i.
    /// </summary>
    private List<GuanKaDuiYingInfo> gkdy_list;
    void Awake()
    {
        trans = transform;
    }
   
    /// <summary>
    /// Rebuilds each time the panel is shown, so a selection made while it was hidden is picked up.
    /// </summary>
    void OnEnable()
    {
        InitView();
    }
    public static void SetToViewName(string name) {
        toviewname = name;
    }
    public static void SetSelEqu(EquInfo info) {
        m_SelEqu = info;
    }

    private void ButtonClick(UnityEngine.GameObject obj)
    {
        switch (obj.name)
        {
            //返回
            case "btn_back":
                toSceneView(toviewname, false);
                break;
            case "place_btn":
                // doThenlogic names each row from its index, so parsing the parent row's name
                // gives the index into gkdy_list.
                GuanKaDuiYingInfo gkdyinfo = gkdy_list[Utils.str2Int(obj.transform.parent.name)];
                // Elite stages are addressed by adding 10000 to the small ID, so "3005" becomes
                // "13005". Normal stages pass the ID unchanged.
                GuanKaBehaviour.JumpGuanKa(gkdyinfo.IsJingYing ? (10000 + Utils.str2Int(gkdyinfo.smallBarrierInfo.SmallBarrierID)).ToString() : gkdyinfo.smallBarrierInfo.SmallBarrierID, gkdyinfo.bigBarrierInfo.BigBarrierID);
                break;
        }
    }


    private static Dictionary<string, List<GuanKaDuiYingInfo>> _guanKaDuiyingDics;

    /// <summary>
    /// key为装备id,对应的关卡数据
    /// </summary>
    /// <value>The guan ka duiying dics.</value>
    public static Dictionary<string, List<GuanKaDuiYingInfo>> GuanKaDuiyingDics
    {
        get {
            // Built once on first access and then kept in a static field, so later changes to
            // SmallBarrierDics are not reflected.
            if (_guanKaDuiyingDics == null) {
                _guanKaDuiyingDics = new Dictionary<string, List<GuanKaDuiYingInfo>>();
                Dictionary<string, SmallBarrierInfo>.ValueCollection values = GuanKaBehaviour.SmallBarrierDics.Values;
                GuanKaDuiYingInfo gkdy = null;
                string[] things;
                foreach (SmallBarrierInfo item in values)
                {
                    // Each ';'-separated entry in GetThing becomes a key with a normal entry for
                    // this stage. A key repeated in the string adds the stage twice.
                    things = item.GetThing.Split(';');
                    foreach (var thingkey in things)
                    {
                        if (!_guanKaDuiyingDics.ContainsKey(thingkey))
                            _guanKaDuiyingDics.Add(thingkey, new List<GuanKaDuiYingInfo>());
                        gkdy = new GuanKaDuiYingInfo();
                        gkdy.IsJingYing = false;
                        gkdy.smallBarrierInfo = item;
                        gkdy.bigBarrierInfo = GuanKaBehaviour.BigBarrierData[item.BigBarrierID];
                        _guanKaDuiyingDics[thingkey].Add(gkdy);
                    }
                    // Same as above, but for GetThing2 with IsJingYing set to true, so one stage
                    // can appear under a key as both normal and elite.
                    things = item.GetThing2.Split(';');
                    foreach (var thingkey in things)
                    {
                        if (!_guanKaDuiyingDics.ContainsKey(thingkey))
                            _guanKaDuiyingDics.Add(thingkey, new List<GuanKaDuiYingInfo>());
                        gkdy = new GuanKaDuiYingInfo();
                        gkdy.IsJingYing = true;
                        gkdy.smallBarrierInfo = item;
                        gkdy.bigBarrierInfo = GuanKaBehaviour.BigBarrierData[item.BigBarrierID];
                        _guanKaDuiyingDics[thingkey].Add(gkdy);
                    }
                }
            }
            return _guanKaDuiyingDics;
        }
    }
    /// <summary>
    /// 是否当前在开启的关卡里
    /// </summary>
    public static bool justGuankaOpen(GuanKaDuiYingInfo dyinfo) {
        bool isOpen = false;
        // A normal stage opens when its ID is at most this progress value and the player's level
        // meets the big barrier's NeedLevel. A progress value of zero keeps every stage closed.
        int pugankajindu = ApplicationData.MenPaiInfo.putongGuankaJindu;
        if (!dyinfo.IsJingYing)
        {//普通
            if (pugankajindu == 0)//没玩关卡，全不开启
                isOpen = false;
            else if (Utils.str2Int(dyinfo.smallBarrierInfo.SmallBarrierID) <= pugankajindu && BaseMonoBehaviour.getLevel() >= dyinfo.bigBarrierInfo.NeedLevel)
                isOpen = true;
        }
        else {//精英
            // Elite stages stay closed unless normal progress is above this threshold.
            if (ApplicationData.MenPaiInfo.putongGuankaJindu > 6028)
            {
                // If there is no elite progress for this big barrier, only its first small stage
                // opens, and only after normal progress passes its last small ID. For example,
                // stages 3001..3010 need progress above 3010.
                if (!ApplicationData.MenPaiInfo.JingYingJinDuDics.ContainsKey(dyinfo.bigBarrierInfo.BigBarrierID))
                {
                    List<SmallBarrierInfo> templist = GuanKaBehaviour.SmallBarrierData[dyinfo.bigBarrierInfo.BigBarrierID];
                    string firstid = templist[0].SmallBarrierID, lastid = templist[templist.Count - 1].SmallBarrierID;
                    if (dyinfo.smallBarrierInfo.SmallBarrierID == firstid && pugankajindu > Utils.str2Int(lastid))
                    {
                        isOpen = true;
                    }
                }
                else
                {
                    // Stored elite progress includes the 10000 offset, so "13005" becomes 3005 and
                    // opens small IDs up to 3005.
                    isOpen = Utils.str2Int(dyinfo.smallBarrierInfo.SmallBarrierID) <= (Utils.str2Int(ApplicationData.MenPaiInfo.JingYingJinDuDics[dyinfo.bigBarrierInfo.BigBarrierID]) - 10000);
                }
            }
        }
        return isOpen;
    }
    /// <summary>
    /// 是否当前在开启的关卡里
    /// </summary>
    public static bool justGuankaOpen(string smallid,string bigid)
    {
        bool isOpen = false;
        int pugankajindu = ApplicationData.MenPaiInfo.putongGuankaJindu;
        // This overload tells elite from normal by the ID alone: IDs of 10000 and above are elite,
        // in the offset form built in ButtonClick.
        if (Utils.str2Int(smallid)< 10000)
        {//普通
            if (pugankajindu == 0)//没玩关卡，全不开启
                isOpen = false;
            else if (Utils.str2Int(smallid) <= pugankajindu && BaseMonoBehaviour.getLevel() >= GuanKaBehaviour.BigBarrierData[bigid].NeedLevel)
                isOpen = true;
        }
        else
        {//精英
            if (ApplicationData.MenPaiInfo.putongGuankaJindu > 6028)
            {
                if (!ApplicationData.MenPaiInfo.JingYingJinDuDics.ContainsKey(bigid))
                {
                    List<SmallBarrierInfo> templist = GuanKaBehaviour.SmallBarrierData[bigid];
                    string firstid = templist[0].SmallBarrierID,lastid = templist[templist.Count - 1].SmallBarrierID;
                    // Strips the offset, so "13001" becomes "3001", to match the plain first ID in
                    // the stage list.
                    smallid = (Utils.str2Int(smallid) % 10000).ToString();
                    if (smallid == firstid && pugankajindu> Utils.str2Int(lastid))
                    {
                        isOpen = true;
                    }
                }
                else
                {
                    // In this branch smallid keeps its offset and is compared with the stored
                    // value unchanged.
                    isOpen = Utils.str2Int(smallid) <= Utils.str2Int(ApplicationData.MenPaiInfo.JingYingJinDuDics[bigid]);
                }
            }
        }
        return isOpen;
    }

    void doThenlogic()
    {
        string eid = m_SelEqu.EquID;
        // When no stage lists this equipment, only tishilbl is shown and the grid is hidden.
        bool hasStages = GuanKaDuiyingDics.ContainsKey(eid);
        tishilbl.SetActive(!hasStages);
        mGrid.gameObject.SetActive(hasStages);
        if (hasStages)
        {
            gkdy_list = GuanKaDuiyingDics[eid];
            GuanKaDuiYingInfo gkdyinfo;
            int i = 0;
            GameObject row = null,placeBtn;
            for (int lenth = gkdy_list.Count; i < lenth; i++)
            {
                // Existing grid children are reused first. Extra rows are cloned from the previous
                // row so they share its layout.
                if (i < mGrid.transform.childCount)
                {
                    row = mGrid.transform.GetChild(i).gameObject;
                    row.SetActive(true);
                }
                else
                {
                    row = NGUITools.AddChild(mGrid.gameObject, row);
                }
                row.name = Utils.getFourStrByZero(i);
                gkdyinfo = gkdy_list[i];
                bool isOpen = justGuankaOpen(gkdyinfo);
                // Assigning with = replaces any earlier handler, so reused rows do not collect
                // extra listeners.
                GetEventListener(placeBtn = row.transform.Find("place_btn").gameObject).onClick = ButtonClick;
                row.transform.Find("place_chapter").GetComponent<UILabel>().text = gkdyinfo.bigBarrierInfo.BigBarrierName+"("+(gkdyinfo.IsJingYing?"精英":"普通")+")";
                row.transform.Find("place_gaiyao").GetComponent<UILabel>().text = gkdyinfo.smallBarrierInfo.SmallBarrierName+"("+(isOpen?"已":"未")+"开启)";
                placeBtn.GetComponent<UISprite>().spriteName = isOpen ? "btn_item_bg" : "btn_item_bg_gray";
                // Closed stages get the grey sprite and a disabled collider, so they cannot be
                // clicked.
                placeBtn.GetComponent<BoxCollider>().enabled = isOpen;
                UISprite dengjisprite = row.transform.Find("place_kuang").GetComponent<UISprite>();
                // IsBoss is parsed to an int and used as the index into strGuanKaDengJi to pick
                // the frame sprite.
                dengjisprite.spriteName = GuanKaBehaviour.strGuanKaDengJi[Utils.str2Int(gkdyinfo.smallBarrierInfo.IsBoss)];
                dengjisprite.MakePixelPerfect();
                row.transform.FindChild("place_kuang/place_touxiang").GetComponent<UISprite>().spriteName = gkdyinfo.smallBarrierInfo.FirstFoeID;
            }
            // Rows left over from a longer earlier list are hidden, not destroyed, so later lists
            // can reuse them.
            for (; i < mGrid.transform.childCount; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            // Lays the grid out again after rows were shown or hidden.
            mGrid.Reposition();
        }
    }

    /// <summary>
    /// mGrid and tishilbl must be looked up here before doThenlogic runs, because it uses both.
    /// </summary>
    void InitView() {
        GetEventListener(GameObject.Find("btn_back")).onClick = ButtonClick;
        GameObject.Find("Equname").GetComponent<UILabel>().text = m_SelEqu.EquName;
        GameObject.Find("Equ_Spr").GetComponent<UISprite>().spriteName = m_SelEqu.EquID;
        GameObject.Find("zuidi_lv_right").GetComponent<UILabel>().text = m_SelEqu.GEquLevel;
        GameObject.Find("lv_text").GetComponent<UILabel>().text = "LV." + m_SelEqu.EquLevel;
        setEquKuangSprite(trans.Find("ScrollView/Stretch/top_bg/Equ_bg_big/kuang").GetComponent<UISprite>(),m_SelEqu);
        mGrid = trans.Find("ScrollView/Stretch/Grid").GetComponent<UIGrid>();
        tishilbl = trans.Find("ScrollView/Stretch/tishilbl").gameObject;
        doThenlogic();
    }

}
