using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The filter dialog (CXL_Filtrate): a title and a list of entries, each a toggle, made from the
/// "Grid/Item" template. "sure_btn" hands the chosen entries' indexes to filtratCall; "exit_btn"
/// hands it null. The caller closes the dialog in filtratCall; without one the dialog closes
/// itself.
/// </summary>
public class FiltrateBehaviour : BaseMonoBehaviour
{
    public delegate void FiltratCall(List<int> select);

    // The toggle group of a single-choice list.
    private const int SingleGroup = 61;

    public FiltratCall filtratCall;

    private List<UIToggle> mToggles = new List<UIToggle>();

    /// <summary>
    /// items are the entries' texts, separated by ';'.
    /// </summary>
    public void Init(string items, FiltratType type, string title)
    {
        Transform tf = transform;
        tf.Find("title").GetComponent<UILabel>().text = title;
        UIGrid grid = tf.Find("Grid").GetComponent<UIGrid>();
        GameObject template = grid.transform.Find("Item").gameObject;
        string[] texts = items.Split(';');
        mToggles.Clear();
        for (int i = 0; i < texts.Length; i++)
        {
            // The template is the first entry; the others are copies of it.
            GameObject item = i == 0 ? template : NGUITools.AddChild(grid.gameObject, template);
            item.name = Utils.getFourStrByZero(i);
            item.transform.Find("Label").GetComponent<UILabel>().text = texts[i];
            UIToggle toggle = item.GetComponent<UIToggle>();
            toggle.group = type == FiltratType.Single ? SingleGroup : 0;
            toggle.optionCanBeNone = true;
            toggle.value = false;
            mToggles.Add(toggle);
        }
        grid.Reposition();
        GetEventListener(tf.Find("sure_btn").gameObject).onClick = ButtonClick;
        GetEventListener(tf.Find("exit_btn").gameObject).onClick = ButtonClick;
    }

    private void ButtonClick(GameObject go)
    {
        List<int> select = null;
        if (go.name.Equals("sure_btn"))
        {
            select = new List<int>();
            for (int i = 0; i < mToggles.Count; i++)
            {
                if (mToggles[i].value)
                {
                    select.Add(i);
                }
            }
        }
        if (filtratCall != null)
        {
            filtratCall(select);
        }
        else
        {
            closeDlgDialog(null);
        }
    }
}
