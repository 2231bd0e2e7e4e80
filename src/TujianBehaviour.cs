/*
 * Shows a paged catalogue in three tabs, one per category string "1", "2" and "3", each filled
 * from a server reply. A tab click clears the grid, records the pending category in MType, and
 * either sends a request or redraws from the reply kept earlier. busiFinish receives the reply,
 * stores it, draws it and marks that category as fetched. The three Show methods share one layout:
 * base data from a helper dictionary, pages of six cells built from two prefabs, and each cell's
 * frame and icon chosen by whether its id occurs in the two '|'-separated parts of the reply's
 * third element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class TujianBehaviour :BaseMonoBehaviour
{
    private const string GEN_TYPE = "1";
    private const string EQU_TYPE = "2";
    private const string SKILL_TYPE = "3";
    private UIToggle Toggle1;
    private UIToggle Toggle2;
    private UIToggle Toggle3;
    private GameObject GoBack;
    private GameObject ScrollView;
    public UIAtlas GenAtlas;
    public UIAtlas EquAtlas;
    public UIAtlas SkillAtlas;
    public UIAtlas KuangAtlas;
    //-----------
    private UILabel SmallName;
    private UISprite SmallBG;
    //----------
    private GameObject SmallGrid;
    private GameObject BigGrid;
    private GameObject Grid;
  
    /// <summary>
    /// NONE means no reply has been stored for that category yet, so clicking its tab sends a
    /// request; busiFinish sets GETINFO after drawing.
    /// </summary>
    private GETINFO_STATE GetGenState;
    private GETINFO_STATE GetEquState;
    private GETINFO_STATE GetSkillState;
    //-----------
    private SkillInfo GenSkill1;
    //---------
    private Dictionary<string, Dizi> GENBaseInfo = new Dictionary<string, Dizi>();
    private Dictionary<string, EquInfo> equBaseInfo = new Dictionary<string, EquInfo>();
    private Dictionary<string, SkillInfo> SkillBaseInfo = new Dictionary<string, SkillInfo>();
    //--------
    private SkillHelper skillHelper;
    private EquHelper equHelper;
    private DiziHelper diziHelper;
    /// <summary>
    /// The last reply per category. The Show methods fall back to these when called with null.
    /// </summary>
    private List<string> StrGenInfo;
    private List<string> StrEquInfo;
    private List<string> StrSkill;
    public enum GETINFO_STATE
    {
        NONE,
        GETINT,
        GETINFO
    }
    public enum SendType
    {
        NONE,
        GETGEN,
        GETEQU,
        GETSKILL
    }
    /// <summary>
    /// The category of the request in flight. busiFinish routes the reply by this value, so it must
    /// be set before GetWuLinPuUrl. If a different tab is clicked before the reply arrives, the
    /// reply is drawn and stored under the newer category.
    /// </summary>
    private SendType MType;
    void Awake()
    {
        initView();
    }
    void Start() {
        InitHelper();
        // Set before sending so that busiFinish draws the reply as the equipment tab.
        MType = SendType.GETEQU;
        if (GetGenState == GETINFO_STATE.NONE)
        {
            GetWuLinPuUrl(EQU_TYPE);
       }
        else
        {
            ShowEQU(null);
        }
    }
    void GetWuLinPuUrl(String type)
    {
            // The request's only argument is the category string, for example "2" for equipment;
            // the reply arrives later in busiFinish.
            showProcess();
            String[] args ={type};
            SendWCFRequest(3, 12, Utils.str2Int(getGroupId()),
                getMacAddress(), args);
        
        
    }
    /// <summary>
    /// A null list falls back to StrEquInfo. equBaseInfo is loaded from EquHelper only while it is
    /// empty, so the load happens once.
    /// </summary>
    void ShowEQU(List<String> List)
    {
        if (List == null)
        {
            List = StrEquInfo;

        }
        if (equBaseInfo.Count == 0)
        {

            equBaseInfo = EquHelper.get_Base_EquDics();

        }
        // KeyList holds EquIDs in the dictionary's enumeration order; cell n uses KeyList[n], and
        // the name lookup further down uses that EquID as the dictionary key.
        List<string> KeyList = new List<string>();
        foreach (KeyValuePair<string, EquInfo> eq in equBaseInfo)
        {
            KeyList.Add(eq.Value.EquID);
        }

        // The grid is built only when Grid has no children. ItemClick clears it first through
        // UnShowGridChild, and that is what allows a redraw.
        if (Grid.transform.childCount == 0)
        {
            UISprite bg = null;
            UISprite wapen = null;
            GameObject Big = null;
            GameObject Small = null;
            GameObject itemGrid = null;
            // Reads List[2] as "part0|part1": ids found in part 0 get frame 3 and their icon, ids
            // in part 1 get frame 1. A reply with fewer than three elements, or one without '|',
            // throws here.
            string ownedIds = List[2].Split('|')[1];
            string seenIds = List[2].Split('|')[0];

            // Page count rounds up. With 13 entries, 13/6.0 = 2.1667, Ceil gives 3 pages, and the
            // third page holds only n = 12 because the n < Count check skips its other five slots.
            float pages = (equBaseInfo.Count) / 6.0f;
            int pageCount = (int)Mathf.Ceil(pages);


            for (int oo = 0; oo < pageCount; oo++)
            {
                Big = (GameObject)Instantiate(BigGrid);
                itemGrid = Big.transform.Find("Item_Grid").gameObject;
                for (int o = 0; o < 6; o++)
                {
                    int n = oo * 6 + o;
                    if (n < equBaseInfo.Count)
                    {
                        Small = (GameObject)Instantiate(SmallGrid);
                        bg = Small.transform.Find("BG").GetComponent<UISprite>();

                        wapen = Small.transform.Find("Wapen").GetComponent<UISprite>();
                        bg.atlas = KuangAtlas;
                        wapen.atlas = KuangAtlas;
                        // Default is a lock icon with frame 4. It stays locked when neither string
                        // holds the id.
                        wapen.spriteName = "suo";
                        bg.spriteName = "equ_kuang_4";

                        // Membership is a substring search, so an id counts as present wherever it
                        // occurs inside the string.
                        if (seenIds.IndexOf(KeyList[n]) >= 0)
                        {
                            //点亮显示已点亮图片
                            if (seenIds.IndexOf(KeyList[n]) >= 0)
                            {
                                bg.spriteName = "equ_kuang_3";
                            }
                            wapen.atlas = EquAtlas;
                            wapen.spriteName = KeyList[n];
                        }
                        // This check runs after the part-0 check, so an id found in both parts
                        // ends with frame 1.
                        if (ownedIds.IndexOf(KeyList[n]) >= 0)
                        {
                            if (ownedIds.IndexOf(KeyList[n]) >= 0)
                            {
                                bg.spriteName = "equ_kuang_1";
                            }
                            wapen.atlas = EquAtlas;
                            wapen.spriteName = KeyList[n];
                        }
                        Small.transform.Find("Name").GetComponent<UILabel>().text = equBaseInfo[KeyList[n]].EquName;
                        // This call runs before the new cell is added, so it lays out only the
                        // cells added so far; the outer Grid is repositioned once, after all pages
                        // exist.
                        itemGrid.transform.GetComponent<UIGrid>().Reposition();
                        addChildToParent(itemGrid, Small);
                    }
                    
                }
                // Each page joins Grid only after its up to six cells are in place.
                addChildToParent(Grid,Big);
            }
            Grid.transform.GetComponent<UIGrid>().Reposition();
            

        }
    }
    /// <summary>
    /// Same layout as ShowEQU, but for GENBaseInfo. Each key packs ImageID and GenName as
    /// "ImageID|GenName"; split part 0 is used for matching and the icon, part 1 for the label.
    /// </summary>
    void ShowGEN(List<string> List)
    {
        if (List == null)
        {
            List = StrGenInfo;

        }
        if (GENBaseInfo.Count == 0)
        {
            GENBaseInfo = DiziHelper.get_Base_DiziDics();
        }
        List<string> KeyList = new List<string>();
        foreach (KeyValuePair<string, Dizi> gen in GENBaseInfo)
        {
            KeyList.Add(gen.Value.ImageID + "|"+gen.Value.GenName); 
        }
        if (Grid.transform.childCount == 0)
        {
            UISprite bg = null;
            UISprite wapen = null;
            GameObject Big = null;
            GameObject Small = null;
            GameObject itemGrid = null;
            string ownedIds = List[2].Split('|')[1];
            string seenIds = List[2].Split('|')[0];
            float pages = GENBaseInfo.Count / 6.0f;
            int pageCount = (int)Mathf.Ceil(pages);
            for (int oo = 0; oo < pageCount; oo++)
            {
                Big = (GameObject)Instantiate(BigGrid);
                itemGrid = Big.transform.Find("Item_Grid").gameObject;
                for (int o = 0; o < 6; o++)
                {
                    int n = oo * 6 + o;
                    if (n < GENBaseInfo.Count)
                    {
                        Small = (GameObject)Instantiate(SmallGrid);
                        bg = Small.transform.Find("BG").GetComponent<UISprite>();

                        wapen = Small.transform.Find("Wapen").GetComponent<UISprite>();
                        bg.atlas = KuangAtlas;
                        wapen.atlas = KuangAtlas;
                        wapen.spriteName = "suo";
                        bg.spriteName = "equ_kuang_4";

                        if (seenIds.IndexOf(KeyList[n].Split('|')[0]) >= 0)
                        {
                            //点亮显示已点亮图片
                            if (seenIds.IndexOf(KeyList[n].Split('|')[0]) >= 0)
                            {
                                bg.spriteName = "equ_kuang_3";
                            }
                            wapen.atlas = GenAtlas;
                            wapen.spriteName = KeyList[n].Split('|')[0];
                        }
                        if (ownedIds.IndexOf(KeyList[n].Split('|')[0]) >= 0)
                        {
                            if (ownedIds.IndexOf(KeyList[n].Split('|')[0]) >= 0)
                            {
                                bg.spriteName = "equ_kuang_1";
                            }
                            wapen.atlas = GenAtlas;
                            wapen.spriteName = KeyList[n].Split('|')[0];
                        }
                        // Split keeps only the text between the first and second '|', so a GenName
                        // containing '|' is shown only up to that character.
                        Small.transform.Find("Name").GetComponent<UILabel>().text = KeyList[n].Split('|')[1];
                        itemGrid.transform.GetComponent<UIGrid>().Reposition();

                        addChildToParent(itemGrid, Small);
                    }
                }
                addChildToParent(Grid, Big);
            }
            Grid.transform.GetComponent<UIGrid>().Reposition();

        }
    }
    /// <summary>
    /// Same layout as ShowEQU, but keyed by SkillID, with icons from SkillAtlas and labels from
    /// SkillName.
    /// </summary>
    void ShowSkill(List<string> List)
    {
        if (List == null)
        {
            List = StrSkill;
        }
        if (SkillBaseInfo.Count == 0)
        {
            SkillBaseInfo = SkillHelper.get_Base_SkillDics();
        }
        List<string> KeyList = new List<string>();
        foreach (KeyValuePair<string, SkillInfo> skill in SkillBaseInfo)
        {
            KeyList.Add(skill.Value.SkillID);
        }
        if (Grid.transform.childCount == 0)
        {
            UISprite bg = null;
            UISprite wapen = null;
            GameObject Big = null;
            GameObject Small = null;
            GameObject itemGrid = null;
            string seenIds = List[2].Split('|')[0];
            string ownedIds = List[2].Split('|')[1];

            float pages = SkillBaseInfo.Count / 6.0f;
            int pageCount = (int)Mathf.Ceil(pages);
            for (int oo = 0; oo < pageCount; oo++)
            {
                Big = (GameObject)Instantiate(BigGrid);
                itemGrid = Big.transform.Find("Item_Grid").gameObject;
                for (int o = 0; o < 6; o++)
                {
                    int n = oo * 6 + o;
                    if (n < SkillBaseInfo.Count)
                    {
                        Small = (GameObject)Instantiate(SmallGrid);
                        bg = Small.transform.Find("BG").GetComponent<UISprite>();

                        wapen = Small.transform.Find("Wapen").GetComponent<UISprite>();
                        bg.atlas = KuangAtlas;
                        wapen.atlas = KuangAtlas;
                        wapen.spriteName = "suo";
                        bg.spriteName = "equ_kuang_4";

                        if (seenIds.IndexOf(KeyList[n]) >= 0)
                        {
                            //点亮显示已点亮图片
                            if (seenIds.IndexOf(KeyList[n]) >= 0)
                            {
                                bg.spriteName = "equ_kuang_3";
                            }
                            wapen.atlas = SkillAtlas;
                            wapen.spriteName = KeyList[n];
                        }
                        if (ownedIds.IndexOf(KeyList[n]) >= 0)
                        {
                            if (ownedIds.IndexOf(KeyList[n]) >= 0)
                            {
                                bg.spriteName = "equ_kuang_1";
                            }
                            wapen.atlas = SkillAtlas;
                            wapen.spriteName = KeyList[n];
                        }
                        Small.transform.Find("Name").GetComponent<UILabel>().text = SkillBaseInfo[KeyList[n]].SkillName;
                        itemGrid.transform.GetComponent<UIGrid>().Reposition();
                        addChildToParent(itemGrid, Small);
                      
                    }
                }
                addChildToParent(Grid, Big);
            }
            Grid.transform.GetComponent<UIGrid>().Reposition();
        }
    }
	private void InitHelper() {
        skillHelper = new SkillHelper();
        diziHelper = new DiziHelper();
        equHelper = new EquHelper();
    }
    public void initView()
    {
        // Found by absolute scene paths; GameObject.Find returns null for a missing or inactive
        // object, and GetComponent then throws. Tab_0 maps to equipment, Tab_1 to skills and Tab_2
        // to GEN, as wired in ItemClick.
        Toggle1 = GameObject.Find("title_back/tab_obj/Tab_0").GetComponent<UIToggle>();
        GetEventListener(Toggle1.gameObject).onClick = ItemClick;
        Toggle2 = GameObject.Find("title_back/tab_obj/Tab_1").GetComponent<UIToggle>();
        GetEventListener(Toggle2.gameObject).onClick = ItemClick;
        Toggle3 = GameObject.Find("title_back/tab_obj/Tab_2").GetComponent<UIToggle>();
        GetEventListener(Toggle3.gameObject).onClick = ItemClick;
        GoBack = transform.Find("AutoScale/title_back/right_btn/btn_back").gameObject;
        GetEventListener(GoBack).onClick =ButtonClick;
        Grid = GameObject.Find("Scroll_View/Grid_0");
        ScrollView = GameObject.Find("Scroll_View");
        // Both prefabs are loaded once here. Every page and cell in the Show methods is an
        // Instantiate copy of them.
        SmallGrid = (GameObject)Resources.Load("Prefabs/DM_TuJianSmllItem");
        BigGrid = (GameObject)Resources.Load("Prefabs/DM_TuJianBigItem");
    }
    private void ButtonClick(GameObject obj)
    {
        string hex = obj.name;
        switch (hex)
        {
            case "btn_back":
                print("123");
                toSceneView("ZBH_caidan", false);
                break;
            default:
                break;
        }
    }
    private void ItemClick(GameObject obj)
    {

        // The scroll view is reset before the grid is cleared and rebuilt, so the new tab's
        // content starts from the scroll view's reset position.
        ScrollView.GetComponent<UIScrollView>().ResetPosition();
        switch (obj.name)
        {
            case "Tab_0":
                // Emptying Grid is what lets the Show methods rebuild, because they draw only into
                // an empty grid.
                UnShowGridChild();
                MType = SendType.GETEQU;
                if (GetEquState == GETINFO_STATE.NONE)
                {
                   GetWuLinPuUrl(EQU_TYPE);
                }
                else
                {
                    ShowEQU(null);
                }
                break;
            case "Tab_1":
                UnShowGridChild();
                MType = SendType.GETSKILL;
                if (GetSkillState == GETINFO_STATE.NONE)
                {
                    GetWuLinPuUrl(SKILL_TYPE);
                }
                else
                {
                    ShowSkill(null);
                }
                break;
            case "Tab_2":
                UnShowGridChild();
                MType = SendType.GETGEN;
                if (GetGenState == GETINFO_STATE.NONE)
                {
                    GetWuLinPuUrl(GEN_TYPE);
                }
                else
                {
                    ShowGEN(null);
                }
                    
                break;
            default:
                break;
        }
    }
    void Update()
    {
    }

    #region implemented abstract members of BaseMonoBehaviour

    protected override void busiFinish (List<string> result)
    {
        // The reply is stored before drawing, so later null calls reuse it. The state is set after
        // drawing, so if a Show method throws, the state stays NONE and the next click on that tab
        // requests again.
        switch (MType)
        {
            case SendType.GETGEN:
                StrGenInfo = result;
                ShowGEN(result);
                GetGenState = GETINFO_STATE.GETINFO;
                break;
            case SendType.GETEQU:
                StrEquInfo = result;
                ShowEQU(result);
                GetEquState = GETINFO_STATE.GETINFO;
                break;
            case SendType.GETSKILL:
                StrSkill = result;
                ShowSkill(result);
                GetSkillState = GETINFO_STATE.GETINFO;
               
                
                break;
            default:
                break;
        }
    }

    #endregion
    protected void UnShowGridChild()
    {
        if (Grid.transform.childCount > 0)
        {
            // Iterates backwards because DestroyImmediate removes the child at once and shifts the
            // indices after it; counting upward would skip every other child.
            for (int i = Grid.transform.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.DestroyImmediate(Grid.transform.GetChild(i).gameObject);
            }
        }
    }
}
