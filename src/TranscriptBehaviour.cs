/*
 * Drives a menu of dungeon entries. When enabled, it looks up its scroll view, its grid and five
 * sibling panels under the same parent, installs one click handler for both this menu and
 * FuBenBehaviour, and plays a tween on the grid. A click on a grid child is parsed from the
 * child's name into an index. The index is checked against a level threshold, and for two entries
 * against a day value. If the checks pass, this menu is hidden and one sibling panel is activated.
 * Two static fields expose this menu's object and the title sprite to other code.
 */
using System;

using UnityEngine;

public class TranscriptBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and read through its parent by autoFindView and OnEnable. Unity runs Awake
    /// before OnEnable, so it is set by the time those lookups happen.
    /// </summary>
    Transform mTrans;
	public  static GameObject FuBen_Main_UI;
	public  static UISprite _FuBen_zi_spr;
	GameObject Transcript1;
    GameObject Transcript2;
    GameObject Transcript3;
    GameObject Transcript4;
	GameObject Transcript5;
	
    AutoFindWidget m_afw;
    private UIScrollView uisv;
    private UIPanel uisv_panel;
    private UIGrid mGrid;
    private TweenAnimation tanim;

    /// <summary>
    /// Runs its lookups only once per instance. Once m_afw is non-null, later OnEnable calls reuse
    /// the cached references. The Transcript panels are found by name among this object's siblings;
    /// if one is missing, Find returns null and reading .gameObject throws.
    /// </summary>
    private void autoFindView()
    {
        if (m_afw == null)
        {
            m_afw = AutoFindWidget.Get(FuBen_Main_UI);
            m_afw.setCallBack(ButtonClick);

            uisv = m_afw.MyGetComponentByName<UIScrollView>("Scroll View");
            uisv_panel = m_afw.MyGetComponentByName<UIPanel>("Scroll View");
            mGrid = m_afw.MyGetComponentByName<UIGrid>("Grid");

            // The TweenAnimation is added only on the first lookup, so every later OnEnable
            // replays the same component.
            tanim = mGrid.gameObject.AddComponent<TweenAnimation>();
            Transcript1 = mTrans.parent.Find("Transcript1").gameObject;
            Transcript2 = mTrans.parent.Find("Transcript2").gameObject;
            Transcript3 = mTrans.parent.Find("Transcript3").gameObject;
            Transcript4 = mTrans.parent.Find("Transcript4").gameObject;

            Transcript5 = mTrans.parent.Find("Transcript5").gameObject;

            
        }
    }

    void Awake()
    {
        mTrans = transform;
        // Static, so when several instances exist, the one whose Awake ran last is the one this
        // field holds.
        FuBen_Main_UI = mTrans.gameObject;
    }
	

    void OnEnable()
    {
        autoFindView();
        // Stores this instance's handler in FuBenBehaviour's static callback, so anything that
        // class invokes through it goes through the same level and day checks.
        FuBenBehaviour.mCallBack = ButtonClick;

        GameObject pms = mTrans.parent.gameObject;
        AutoFindWidget pafw = AutoFindWidget.Get(pms);
        UISprite mZitile = pafw.MyGetComponentByName<UISprite>("title");        
        // Looked up again on every enable; entry 3 below changes this sprite's name.
        _FuBen_zi_spr = mZitile.transform.Find("zi_sp").gameObject.GetComponent<UISprite>();

        // The panel's alpha is zeroed, then the grid is laid out, and only then does the tween
        // start, so the tween runs on the final layout.
        uisv_panel.alpha = 0f;
        mGrid.Reposition();
        tanim.Play(true, true);
    }
    
    private void ButtonClick(GameObject obj)
    {
        // The object's name is used two ways: as a number for grid children (a child named "3"
        // gives index 3) and as a plain key for the other buttons.
        string hex = obj.name;
        int index = Utils.str2Int(hex);
		int result;
        // Only direct children of an object named "Grid" are treated as entries; any other sender
        // is matched by its full name in the else branch.
        if (obj.transform.parent.name.Equals("Grid"))
        {
            switch (index)
            {
                case 0://悬赏
                    if (getLevel() < 10)
                    {
                        showToast("悬赏令" + 10 + "级开放！", null);
                    }
                    else
                    {
                        // The returned value is compared against a fixed set. 0, 2, 4 and 6 open
                        // Transcript1; any other value shows a toast naming the open days.
                        result = Utils.GetXingQi_FiveBeforToday();
                        switch (result)
                        {
                            case 0:
                            case 2:
                            case 4:
                            case 6:
                                FuBen_Main_UI.SetActive(false);
                                Transcript1.SetActive(true);
                                break;
                            default:
                                showToast("此副本每周二，周四，周六，周日开放", null);
                                break;
                        }
                    }
                    break;
                case 1://盛会
                    if (getLevel() < 10)
                    {
                        showToast("蟠桃盛会" + 10 + "级开放！", null);
                    }
                    else
                    {
                        // For this entry the open set is 0, 1, 3 and 5, and the panel opened is
                        // Transcript3, not Transcript2.
                        result = Utils.GetXingQi_FiveBeforToday();
                       
                        switch (result)
                        {
                            case 0:
                            case 1:
                            case 3:
                            case 5:
                                FuBen_Main_UI.SetActive(false);
                                Transcript3.SetActive(true);
                                break;
                            default:
                                showToast("此副本每周一，周三，周五，周日开放", null);
                                break;
                        }
                    }
                    break;
                // Index 2 has no level or day check and always opens Transcript2.
                case 2:
                    FuBen_Main_UI.SetActive(false);
                    Transcript2.SetActive(true);
                    break;
                case 3:
                    if (getLevel() < 25)
                    {
                        showToast("秘境" + 25 + "级开放！", null);
                    }
                    else
                    {
                        FuBen_Main_UI.SetActive(false);
                        Transcript4.SetActive(true);
						
						
						// Swaps the shared title sprite, and MakePixelPerfect resizes it to that
						// sprite's native size.
						_FuBen_zi_spr.spriteName ="title_mijing";
                        _FuBen_zi_spr.MakePixelPerfect();

                    }
                    break;
                case 4:
                    if (getLevel() < 42)
                    {
                        showToast("紫金矿场" + 42 + "级开放！", null);
                    }
                    else
                    {
                        FuBen_Main_UI.SetActive(false);
                        Transcript5.SetActive(true);

						

                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Compared by the raw name, so only an object named exactly "btn_back" returns to tab
            // 0.
            switch (hex)
            {
                case "btn_back":
                    TabControllerBehaviour.ToTabView(0);
                    break;
                default:
                    break;
            }
        }
    }
}
