using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a paged, centred scroll list. Init spreads the given children over prefab pages,
/// ItemOnChildNum per page, under the child UIGrid, then lays out and recentres the grid. When
/// BackGround is set, it also tiles copies of that texture beside the original, mirroring alternate
/// copies, and disables the anchors under its parent. SetCenter scrolls to a page by index.
/// </summary>
public class GunaKaChildManage : MonoBehaviour
{
    //  动态创建Grid和背景
    [HideInInspector]
    public UITexture BackGround;
	public int ItemOnChildNum = 1;
    [HideInInspector]
    public int TextureLeng = 1;
    [HideInInspector]
    public UITexture.Flip Flip = UITexture.Flip.Horizontally;

    private Transform mTrans;
    private UIGrid mGrid;
    private UIScrollView mScroll;
    private GameObject Item;
    private GameObject[] mArrayItems;
    private GameObject[] mArrayBack;

    void Awake()
    {
        mTrans = transform;
    }

    public UIGrid Grid
    {
        get { return mGrid; }
    }

    //设置物体到中心位置
    public void SetCenter(int i)
    {
        if (mArrayItems != null && i < mArrayItems.Length)
        {
            mGrid.GetComponent<UICenterOnChild>().CenterOn(mArrayItems[i].transform); 
        }
    }

    /// <summary>
    /// 初始化gameObject的Item
    /// </summary>
	public void Init(List<GameObject> childList)
    {
        // The prefab, grid and scroll view are fetched only on the first call.
        if (Item == null)
        {
			Item = Resources.Load("Prefabs/SOLRIVAN_GkItem") as GameObject;

            mGrid = GetComponentInChildren<UIGrid>();
            mScroll = GetComponent<UIScrollView>();
        }
        // Integer division plus one: 5 children at 2 per page gives 3 pages, and 4 children also
        // gives 3, the last empty.
        int ItemCount = childList.Count / ItemOnChildNum + 1;
        if (mArrayItems == null)
        {
            mArrayItems = new GameObject[ItemCount];
        }

        Transform itemParent = mGrid.transform;
        for (int i = 0; i < ItemCount; i++)
        {
            GameObject obj = NGUITools.AddChild(itemParent.gameObject, Item);
            obj.name = Utils.getFourStrByZero(i);
            mArrayItems[i] = obj;
            // A page takes the next ItemOnChildNum children, fewer at the list end.
            for (int j = 0, index = i * ItemOnChildNum; j < ItemOnChildNum && index < childList.Count; ++index, ++j)
            {
                PublicFuntion.AddChild(obj, childList[index]);
            }
        }
        mGrid.Reposition();
        mGrid.GetComponent<UICenterOnChild>().Recenter();

        if (BackGround != null)
        {
            // Roughly half the pages plus one, at least 2: 1 page gives 2, 3 pages give 3/2+2 = 3,
            // 4 pages give 4/2+2-1 = 3.
            int num = ItemCount / 2 + 2 + (ItemCount % 2 == 0 ? -1 : 0);
            if (num < 2)
            {
                num = 2;
            }

            if (mArrayBack == null)
            {
                mArrayBack = new GameObject[num];
            }
            mArrayBack[0] = BackGround.gameObject;
            --num;
            if (num > 0)
            {
                Transform backParent = BackGround.transform.parent;
                for (int i = 0; i < num; ++i)
                {
                    GameObject temp = NGUITools.AddChild(backParent.gameObject, BackGround.gameObject);
                    temp.transform.localPosition = BackGround.transform.localPosition;
                    float x = 0;
                    switch (Flip)
                    {
                        case UITexture.Flip.Horizontally:
                            // Copy i steps right by (i+1) widths, so width 512 puts the first copy
                            // at +512. The 1st, 3rd and later odd copies are mirrored.
                            x = (BackGround.width * (i + 1));
                            Vector3 localPos = temp.transform.localPosition;
                            temp.transform.localPosition = new Vector3(x + localPos.x, localPos.y, 0);
                            if (i % 2 == 0)
                            {
                                temp.GetComponent<UITexture>().flip = UITexture.Flip.Horizontally;
                            }
                            break;
                        case UITexture.Flip.Vertically:
                            // Vertical copies step downward by height and take x of 0.
                            x = -(BackGround.height * (i + 1));
                            Vector3 localPos1 = temp.transform.localPosition;
                            temp.transform.localPosition = new Vector3(0, x + localPos1.y, 0);
                            if (i % 2 == 0)
                            {
                                temp.GetComponent<UITexture>().flip = UITexture.Flip.Vertically;
                            }
                            break;
                    }
                    mArrayBack[i + 1] = temp;
                }
                UIAnchor[] anchors = backParent.GetComponentsInChildren<UIAnchor>();
                foreach (UIAnchor anchor in anchors)
                {
                    // Disabling the anchors keeps them from repositioning the copies just placed.
                    anchor.enabled = false;
                    anchor.runOnlyOnce = true;
                }
            }
        }
    }
}
