using UnityEngine;

/// <summary>
/// Widgets of one arena row (prefab CXL_biWuItem), looked up by Get. One BiWuItem is bound to
/// each row in turn as the list fills it, so it is a plain class.
/// </summary>
public class BiWuItem
{
    public UILabel name;
    public UILabel lv;
    public UILabel mingCi;
    /// <summary>The row's background picture: the player's own row has another.</summary>
    public UITexture backSprite;
    /// <summary>The button at the right end (lineup or challenge); its parent is the row.</summary>
    public GameObject rightButton;
    public UISprite rightButtonSprite;
    /// <summary>The lineup's heads, one a slot ("head0".."head5", each with "icon" and "iconBack").</summary>
    public UISprite[] headSprite = new UISprite[6];

    public void Get(Transform row)
    {
        name = row.Find("name").GetComponent<UILabel>();
        lv = row.Find("lv").GetComponent<UILabel>();
        mingCi = row.Find("mingCi").GetComponent<UILabel>();
        backSprite = row.Find("itemBackGround").GetComponent<UITexture>();
        rightButton = row.Find("rightButton").gameObject;
        rightButtonSprite = rightButton.GetComponent<UISprite>();
        for (int i = 0; i < headSprite.Length; i++)
        {
            headSprite[i] = row.Find("head" + i + "/icon").GetComponent<UISprite>();
        }
    }
}
