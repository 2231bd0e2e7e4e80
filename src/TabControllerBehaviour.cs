/*
 * Runs the six-tab bottom bar: tabs Tab_0 to Tab_5 map by index to the view names in view_strs,
 * which sceneManagerBehaviour shows. The tabs, TabUI and last_sel are static so other code can
 * switch or highlight tabs, and OnDestroy resets them. On Start, a new area opens a virtual fight,
 * and otherwise the home view opens.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
public class TabControllerBehaviour : FightControlorBehaviour
{
    private Transform mTransform;
    private static GameObject[] tabs;
    public static GameObject TabUI;
    public static GameObject zr_tishi;
    private static string[] view_strs = new string[] { 
        "DQ_Shouye_UI", "DQ_ZhenRong_UI", "CXL_GuanKa", "Zyx_FuBen_UI","DQ_BeiBao_UI", "ZBH_ShangHui_UI"
    };
    private UIGrid mGrid;

    private int click_index;

    /// <summary>
    /// Index of the tab last switched to; highlighting always uses it.
    /// </summary>
    public static int last_sel = 0;

    void Awake()
    {
        mTransform = transform;
        TabUI = mTransform.gameObject;
    }

    void OnDestroy()
    {
        ShouYeBehaviour.ishavePlayMusic = false;
        last_sel = 0;
        zr_tishi = null;
        TabUI = null;
        tabs = null;
    }

    void Start()
    {
        InitView();

        titleInfo = mTransform.parent.Find("TitleInfo_big").gameObject;
        if (ApplicationData.IsNewArea)
        {
            ApplicationData.IsNewArea = false;
            // Entering a new area clears the flag, so this fight runs only once.
            enterFightView(string.Empty, null, FightType.ISXUNIZHANDOU);
        }
        else
        {
            sceneManagerBehaviour.toSceneView(view_strs[0]);
        }


        PublicFuntion.SortHengGridChild(mGrid);
    }

    private void InitView()
    {
        // The array is reused if it already exists, but its six slots are refilled from the scene
        // each time.
        if (tabs == null) tabs = new GameObject[6];
        for (int i = 0; i < tabs.Length; i++)
        {
            GetEventListener(tabs[i] = mTransform.Find("Grid/Tab_" + i).gameObject).onClick = ButtonClick;
        }

        zr_tishi = tabs[1].transform.Find("tishi").gameObject;

        mGrid = mTransform.Find("Grid").GetComponent<UIGrid>();
    }

    private void ButtonClick(GameObject go)
    {
        string name = go.name;
        string[] strs = name.Split('_');
        // Tab index comes from the text after '_', so Tab_3 gives 3.
        click_index = Utils.str2Int(strs[1]);

        // Clicking the selected tab does nothing, except that tab 0 reopens home when another view
        // is on screen.
        if ((click_index == 0 && !SceneManagerBehaviour.last_show_obj.name.Equals("DQ_Shouye_UI")) || click_index != last_sel)
        {
            setLightOnTab(last_sel, false);
            ToTabView(click_index);
        }
    }

    public static void ToTabView(int index)
    {
        last_sel = index;
        sceneManagerBehaviour.toSceneView(view_strs[index]);

        // Going home shows the tab bar again if it was hidden.
        if (index == 0 && !TabUI.activeInHierarchy)
        {
            TabUI.SetActive(true);
        }
    }

    public static void setTitleAndLightOnTab(string name)
    {
        if (titleInfo != null)
        {
            titleInfo.SetActive(name.Equals("DQ_Shouye_UI"));
        }

        setLightOnTab(last_sel);
    }

    public static void setLightOnTab(int index, bool IsRunTaiQiAnim = true)
    {
        // The bar is activated first so the toggle on it can change state.
        if (!TabUI.activeSelf)
        {
            TabUI.SetActive(true);
        }

        UIToggle mToggle = tabs[index].GetComponent<UIToggle>();
        mToggle.isRunTaiQiAnim = IsRunTaiQiAnim;
        mToggle.value = true;
    }

    public void setLightonTabIEnumerator(int index, bool IsRunTaiQiAnim = true, float time = 0)
    {
        StartCoroutine(_setLightOnTab(index, IsRunTaiQiAnim, time));
    }

    private IEnumerator _setLightOnTab(int index, bool IsRunTaiQiAnim = true, float time = 0)
    {
        // Waits for the given delay before setting the toggle.
        yield return new WaitForSeconds(time);
        UIToggle tog = tabs[index].GetComponent<UIToggle>();
        tog.isRunTaiQiAnim = IsRunTaiQiAnim;
        tog.value = true;
    }


    public override void busiPKFinshData(PKInfo pkinfo)
    {
        sceneManagerBehaviour.toSceneView(view_strs[0]);
    }

    public void SendZhiYinResquest()
    {
        // The guide index is reset before the guide progress string is sent.
        XinShouYinDao.Instance.SelectIndex = -1;
        SendWCFRequest(3, 14, getGroupIdInt(), getMacAddress(),new string[]{ApplicationData.MenPaiInfo.zhiYinSendStr});
    }
}
