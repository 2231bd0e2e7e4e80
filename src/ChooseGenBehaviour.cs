/*
 * Drives a character pick screen where six draggable items, four selectable tabs and two sex
 * toggles are kept in step, so a drag, a tab click or a sex click all end with the same item index
 * in sel_genId. InitView binds every control once in Awake. After that, dragFinshed and
 * ButtonOnclick share select_index, sel_arrs and sel_genId. On confirm, the item index picks an id
 * from Genid_arrs into the static sel_GenId, and a dialog opens whose callback loads the "shouye"
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChooseGenBehaviour : BaseMonoBehaviour
{

    private Transform mTransform;

    private UIToggle nan_Toggle;

    private UIToggle nv_Toggle;

    private GameObject nan_obj;

    private GameObject nv_obj;

    private UITexture gen;

    private int select_index;

    /// <summary>
    /// Each entry lists the item indices for one tab, split on '#': the first is for sex 0 and the
    /// second for sex 1, and tabs 0 and 3 hold a single item.
    /// </summary>
    private String[] menpai_gen_pics = new string[] { "0", "1#2", "3#4", "5" };

    /// <summary>
    /// Indexed by the item index held in sel_genId, so item 5 gives "1997".
    /// </summary>
    private string[] Genid_arrs = new string[] { "1994", "1995", "1996", "1998", "1999", "1997" };

    private UIToggle[] tab_Toggles = new UIToggle[5];

    /// <summary>
    /// Holds an item index (0 to 5) as text, not an id; it is converted through Genid_arrs on
    /// confirm.
    /// </summary>
    private String sel_genId = "0";

    private UISprite zi_sp;

    private GameObject kaichang_obj;
    public static string sel_GenId = "1994";

    public static UITexture anim_tx;
    Texture2D[] texts;

    void Awake()
    {
        mTransform = transform;
        InitView();
        Handheld.PlayFullScreenMovie("movie.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        // A zero delay runs anim on a later frame, not inside Awake.
        Invoke("anim", 0f);
    }

    void anim()
    {
        UnityEngine.Object.Destroy(kaichang_obj);
    }

    /// <summary>
    /// Runs when an item drag ends and maps the item to its tab and toggle: item 0 gives tab 0,
    /// items 1 and 2 give tab 1, items 3 and 4 give tab 2, and item 5 gives tab 3. Items 0, 1 and 3
    /// set nan_Toggle, and items 2, 4 and 5 set nv_Toggle. For example, item 4 sets tab 2 and
    /// nv_Toggle, then select_index 2, sprite "zi_3" and sel_arrs {"3","4"}.
    /// </summary>
    private void dragFinshed(int index)
    {
        sel_genId = index + "";
        switch (index)
        {
            case 0:
                index = 0;
                tab_Toggles[index].value = true;
                nan_Toggle.value = true;
                break;
            case 1:
                index = 1;
                tab_Toggles[index].value = true;
                nan_Toggle.value = true;
                break;
            case 2:
                index = 1;
                tab_Toggles[index].value = true;
                nv_Toggle.value = true;
                break;
            case 3:
                index = 2;
                tab_Toggles[index].value = true;
                nan_Toggle.value = true;
                break;
            case 4:
                index = 2;
                tab_Toggles[index].value = true;
                nv_Toggle.value = true;
                break;
            case 5:
                index = 3;
                tab_Toggles[index].value = true;
                nv_Toggle.value = true;
                break;
        }
        // From here index holds the tab, not the item, so these lines work on the tab.
        select_index = index;
        zi_sp.spriteName = "zi_" + (index + 1);
        sel_arrs = menpai_gen_pics[select_index].Split('#');
    }

    private void InitView()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject tab_UI = mTransform.Find("bottom/Texture/Tab_UI/Grid/Tab_" + i).gameObject;
            GetEventListener(tab_UI).onClick = ButtonOnclick;
            tab_Toggles[i] = tab_UI.GetComponent<UIToggle>();
        }
        anim_tx = mTransform.Find("center/Texture").GetComponent<UITexture>();

        // The assignment inside the call stores nan_obj and nv_obj before the GetComponent calls
        // below read them.
        GetEventListener(nan_obj = mTransform.Find("center/center_bg/Panel/xingbie_btn/sex/sex_0").gameObject).onClick = ButtonOnclick;
        GetEventListener(nv_obj = mTransform.Find("center/center_bg/Panel/xingbie_btn/sex/sex_1").gameObject).onClick = ButtonOnclick;

        GetEventListener(mTransform.Find("bottom/btn_sure").gameObject).onClick = ButtonOnclick;
        nan_Toggle = nan_obj.GetComponent<UIToggle>();
        nv_Toggle = nv_obj.GetComponent<UIToggle>();
        zi_sp = mTransform.Find("center/center_bg/Panel/name/bg/name_sp").GetComponent<UISprite>();

        for (int i = 0; i < 6; i++)
        {
            // All six drag items report through dragFinshed, so a drag updates tabs and toggles
            // the same way a click does.
            mTransform.Find("center/center/item_obj/item_" + i).GetComponent<UI3DDragItem>().dragFinishDelegate = dragFinshed;
        }
        kaichang_obj = mTransform.Find("kaichang_obj").gameObject;
    }

    /// <summary>
    /// Loads the frames once, then shows one every half second, wrapping to the first after the
    /// last, until the coroutine is stopped.
    /// </summary>
    IEnumerator PlayAnim()
    {
        anim_tx.gameObject.SetActive(true);
        if (texts == null)
            texts = Resources.LoadAll<Texture2D>("S_Atlases/Atlas_ChooseGen_1/1");
        int i = 0;
        while (true)
        {
            if (i >= texts.Length)
                i = 0;
            anim_tx.mainTexture = texts[i++];
            yield return new WaitForSeconds(0.5F);
        }
    }

    String[] sel_arrs;

    private void ButtonOnclick(GameObject go)
    {
        String btn_name = go.name;
        if (btn_name.Contains("Tab_"))
        {
            int index = Utils.str2Int(btn_name.Split('_')[1]);
            // Only tabs 0 to 3 can be picked; Tab_4 shows a toast and changes nothing.
            if (index > 3)
            {
                showToast("当前门派暂未开放！");
                return;
            }
            select_index = index;
            zi_sp.spriteName = "zi_" + (index + 1);
            sel_arrs = menpai_gen_pics[select_index].Split('#');
            // Tab 3 only has a sex 1 item, so its toggle is forced; the other tabs default to sex
            // 0, which matches sel_arrs[0] below.
            if (select_index != 3)
            {
                nan_Toggle.value = true;
            }
            else
            {
                nv_Toggle.value = true;
            }

            // Example: Tab_2 gives sel_arrs {"3","4"}, so item 3 becomes current.
            sel_genId = sel_arrs[0];
            UI3DDragItem.setCurItem(Utils.str2Int(sel_genId));
        }
        else if (btn_name.Contains("sex_"))
        {
            int sex = Utils.str2Int(btn_name.Split('_')[1]);
            // Tab 0 has only sex 0 and tab 3 only sex 1, so a wrong pick shows a toast and flips
            // the toggle back.
            if (select_index == 0 && sex == 1)
            {
                showToast("该门派没有女性角色！");
                nan_Toggle.value = true;
                return;
            }
            else if (select_index == 3 && sex == 0)
            {
                showToast("该门派没有男性角色！");
                nv_Toggle.value = true;
                return;
            }

            // Only tabs 1 and 2 have two items, so the sex index picks between them; tab 1 with
            // sex_1 gives item "2".
            if (select_index < 3 && select_index > 0)
            {
                sel_genId = sel_arrs[sex];
                UI3DDragItem.setCurItem(Utils.str2Int(sel_genId));
            }
        }
        else if (btn_name.Equals("btn_sure"))
        {
            // sel_genId holds an item index, so it is mapped through Genid_arrs to the stored id.
            sel_GenId = Genid_arrs[Utils.str2Int(sel_genId)];
            ApplicationData.IsNewArea = true;//创建新角色
            showMenPaiDialog();
        }
        else if (btn_name.Equals("tiaoguo"))
        {
            UnityEngine.Object.Destroy(kaichang_obj);
        }
    }

    //弹出创建门派对话框
    private void showMenPaiDialog()
    {
        CreateMenPaiBehaviour cmb = showDialog("DQ_create_MenPai", "Prefabs/", true).GetComponent<CreateMenPaiBehaviour>();
        cmb.isCreateMenPai = true;
        // The callback destroys the dialog before changing scene.
        cmb.mCall = delegate(string str)
        {
            Destroy(cmb.gameObject);
            toSences("shouye");
        };
        cmb.showMenPaiDialog();
    }
}
