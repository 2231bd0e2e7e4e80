/*
 * Shows a list of mMaxCount items under a scrolling camera by reusing a fixed set of grid
 * children. Init reads the grid's cell size, arrangement, per-line count and children, so
 * mMaxCount must be set before it runs. ResetOffset then derives parentOffset and showNum.
 * ResetCache or ShowLast lays the children out and reports them through mtoAllChange. On each
 * LateUpdate where the camera has moved, one row of children is moved from one end of mCache to
 * the other, renamed with its new data index and passed to mtoChange.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 循环ScrollView
/// </summary>
public class LoopCameraScrollView : MonoBehaviour {

    public delegate void OoChange(GameObject go);
    public delegate void OnAllChange(List<GameObject> goList);

    /// <summary>
    /// x and y hold cell width and height; z and w are 1 or 0 flags for horizontal and vertical
    /// arrangement, used to pick the axis a single-line move steps along.
    /// </summary>
    Vector4 mPosParam;

    Vector2 mCameraSize = Vector2.zero;

    Camera mCamera;
    UICamera mUICamera;
    MyUIDraggableCamera mDragCamera;

    public MyUIDraggableCamera DragCamera
    {
        get
        {
            return mDragCamera;
        }
    }

    Transform mCameraTf;

    public bool IslimitPanel = false;

    UIGrid mGrid;

    int mMaxPerLine;

    public int MaxPerLine
    {
        get
        {
            return mMaxPerLine;
        }
    }

    Vector2 mGridScale = Vector2.zero;

    //记录上一次的位置，用于 LateUpdate 方法中判断位置是否变化
    Vector3 mBeforPostion;  

    /// <summary>
    /// Children in display order: index 0 is the top item and the last index the bottom item; each
    /// child's name holds its data index.
    /// </summary>
    List<Transform> mCache = new List<Transform>();

    Vector3 parentOffset = Vector3.zero;

    public OoChange mtoChange;

    public OnAllChange mtoAllChange;

    public int mMaxCount;

    int sourceIndex = -1;
    int targetIndex = -1;
    int sign = 1;
    int lastIndex = 0;

    /// <summary>
    /// Number of items that fit in view; it stays -1 until ResetOffset runs.
    /// </summary>
    int showNum = -1;

	void Start () {
        mCamera = camera;
        mUICamera = GetComponent<UICamera>();
        mDragCamera = GetComponent<MyUIDraggableCamera>();
        mCameraTf = mCamera.transform;
        mBeforPostion = mCameraTf.localPosition;
        mCameraSize = new Vector2(mCamera.rect.width * Screen.width, mCamera.rect.height * Screen.height);
        
	}

    /// <summary>
    /// 一定要在每次重新设置orderTable内容之后调用
    /// </summary>
    public void Init(UIGrid grid)
    {
        mGrid = grid;
        Transform gridTf = mGrid.transform;
        mPosParam = new Vector4(mGrid.cellWidth, mGrid.cellHeight, grid.arrangement == UIGrid.Arrangement.Horizontal ? 1 : 0, grid.arrangement == UIGrid.Arrangement.Vertical ? 1 : 0);
        mMaxPerLine = mGrid.maxPerLine;

        mCache.Clear();
        for (int i = 0; i < gridTf.childCount; ++i)
        {
            mCache.Add(gridTf.GetChild(i));
            // Children beyond mMaxCount are hidden; for example, 10 children with mMaxCount 6
            // leaves four inactive.
            mCache[i].gameObject.SetActive(i < mMaxCount);
        }
    }

    public void ResetOffset()
    {
        // Adds up the local offsets from the grid up to the camera's parent. The sum replaces
        // any earlier value of parentOffset.
        parentOffset = Vector3.zero;
        for (Transform tempTf = mGrid.transform; tempTf != transform.parent; tempTf = tempTf.parent)
        {
            parentOffset += tempTf.localPosition;
        }
        GetComponent<MyUIDraggableCamera>().maxDragVector = new Vector2(0, parentOffset.y);
        mGridScale = new Vector2(mGrid.transform.localScale.x, mGrid.transform.localScale.y);

        // Example: parentOffset.y 200, scale 1 and cell height 50 give 8 rows, and with
        // mMaxPerLine 3 that is 24 items; a mMaxPerLine of 0 gives 0.
        showNum = (int)((parentOffset.y) * 2 / (mGrid.transform.localScale.y * mPosParam.y)) * mMaxPerLine;
    }

    public void ResetCache()
    {
        float posOffset = 0.0f;
        Vector3 curPosition = Vector3.zero;

        List<GameObject> goList = new List<GameObject>(); ;
        for (int i = 0; i < mCache.Count; ++i)
        {
            // LateUpdate reads this name back with int.Parse, so it must stay numeric and match
            // the child's data index.
            mCache[i].name = Utils.getFourStrByZero(i);
            curPosition = mCache[i].localPosition;
            mCache[i].localPosition = new Vector3(curPosition.x, posOffset, curPosition.z);
            // After every mMaxPerLine children the next row starts one cell height lower; a
            // per-line count of 0 is treated as 1.
            if ((i + 1) % (mMaxPerLine == 0 ? 1 : mMaxPerLine) == 0) { posOffset -= mPosParam.y; }
            goList.Add(mCache[i].gameObject);
            mCache[i].gameObject.SetActive(i < mMaxCount);
        }

        if (mtoAllChange != null) { mtoAllChange(goList); }
    }

    /// <summary>
    /// 用于重新刷新数据，布局，回到最底部
    /// </summary>
    public void ShowLast(float offsetLine = 0)
    {
        int lineMax = mMaxPerLine == 0 ? 1 : mMaxPerLine;
        // Zero-based index of the last data row: mMaxCount 10 with 3 per line gives 3, and
        // mMaxCount 9 gives 2.
        int mCurMax = mMaxCount / lineMax + (mMaxCount % lineMax == 0 ? -1 : 0);
        float scaleH = mGrid.transform.localScale.y * mPosParam.y;
        float topY = mCurMax * scaleH;
        // Camera y that puts the last row at the bottom of the view; offsetLine shifts it by whole
        // scaled rows.
        topY -= (parentOffset.y * 2 - scaleH - offsetLine * scaleH);

        // First data index for mCache[0], chosen so the pool's rows end on the last data row:
        // mCurMax 3, 3 per line and 6 children give (3+1-2)*3 = 6; the result is clamped to 0 when
        // the pool has more rows than the data.
        int topIndex = (mCurMax + 1 - (mCache.Count / lineMax + (mCache.Count % lineMax == 0 ? 0 : 1))) * lineMax;

        if (topIndex < 0) { topIndex = 0; }

        List<GameObject> goList = new List<GameObject>();

        // The integer division runs first, so this is the row number times minus one cell height.
        float posOffset = (topIndex) / lineMax * -mPosParam.y;
        Vector3 curPosition = Vector3.zero;

        for (int i = 0; i < mCache.Count; ++i)
        {
            mCache[i].name = Utils.getFourStrByZero(topIndex);
            curPosition = mCache[i].localPosition;
            mCache[i].localPosition = new Vector3(curPosition.x, posOffset, curPosition.z);
            if ((i + 1) % lineMax == 0) { posOffset -= mPosParam.y; }

            if (topIndex < mMaxCount) { goList.Add(mCache[i].gameObject); }
            mCache[i].gameObject.SetActive(topIndex < mMaxCount);
            ++topIndex;
        }
        // The camera moves only when the items overflow the view.
        if (mMaxCount > showNum)
        {
            curPosition = mCameraTf.localPosition;
            mCameraTf.localPosition = new Vector3(curPosition.x, -topY, curPosition.z);
        }
        // Unlike ResetCache, this call has no null check, so mtoAllChange must be set before
        // ShowLast runs.
        mtoAllChange(goList);
        mCamera.GetComponent<MyUIDraggableCamera>().Stop();
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// 判断孩子是否可见
    /// </summary>
    bool IsVisible(Transform child)
    {
        // Distance between the child's scaled y, shifted by parentOffset.y, and the camera's y;
        // for children above the camera one cell height is subtracted, so a row that is partly
        // above still counts as visible.
        float dist = Mathf.Abs(child.localPosition.y * mGrid.transform.localScale.y - mCameraTf.localPosition.y + parentOffset.y);

        if (child.localPosition.y > mCameraTf.localPosition.y)
        {
            dist -= mPosParam.y;
        }

        return dist <= parentOffset.y;
    }

	void LateUpdate () {

        if (mMaxCount <= 1) { return; }

        // In limit mode, dragging is turned on only when there are more items than fit in view.
        if (IslimitPanel)
        {
            if (mMaxCount > showNum)
            {
                mDragCamera.isDrag = true;
            }
            else
            {
                mDragCamera.isDrag = false;
                return;
            }
        }


        if (mBeforPostion != mCameraTf.localPosition)
        {
            mBeforPostion = mCameraTf.localPosition;
        }
        else {
            return; 
        }

        lastIndex = mCache.Count - 1;
        bool firstVisible = IsVisible(mCache[0]);
        // Checks the first child of the last row, so a whole row is tested rather than its last
        // cell.
        bool lastVisible = IsVisible(mCache[lastIndex - (mMaxPerLine == 0 ? 0 : mMaxPerLine - 1)]);
        // When both rows are hidden, the camera is at or above y 0 and the top child is not item
        // 0, the list is laid out again from index 0 and the drag momentum is cleared.
        if (firstVisible == lastVisible)
        {
            if (!firstVisible)
            {
                //如果第一版不在显示区域范围类，并且位置超过了最顶端，则重新排布数据
                if ((int)mCameraTf.localPosition.y >= 0 && !mCache[0].name.Equals("0000")) 
                {
                    ResetCache();
                    GetComponent<MyUIDraggableCamera>().currentMomentum = new Vector2(0, 0);
                }
            }
            return;
        }
        //从后往前来一版数据
        if (firstVisible)
        {
            // When the top row shows, the bottom children move to the top, placed one step along
            // the positive direction.
            sourceIndex = lastIndex;
            targetIndex = 0;
            sign = 1;
        }//从前往后来一版数据
        else if (lastVisible)
        {
            targetIndex = lastIndex;
            sourceIndex = 0;
            sign = -1;
        }
   
        int sourceNum = int.Parse(mCache[sourceIndex].gameObject.name);
        int targetNum = int.Parse(mCache[targetIndex].gameObject.name);
        // A row is moved only while the target end's data index lies strictly inside 0 to
        // mMaxCount-1.
        if (targetNum > 0 && targetNum < mMaxCount - 1)
        {
            Vector3 tempPos;
            int lineMax = mMaxPerLine == 0 ? 1 : mMaxPerLine;
            
            // Moves one full row per frame, one child at a time.
            for (int i = 0; i < lineMax; ++i)
            {
                Transform child = mCache[sourceIndex];
                
                if (mMaxPerLine == 0 || mMaxPerLine == 1)
                {

                    tempPos = new Vector3(sign * mPosParam.x * mPosParam.z, sign * mPosParam.y * mPosParam.w, 0f);
                    child.localPosition = mCache[targetIndex].localPosition + tempPos;
                }
                else
                {
                    if (i == 0)
                    {
                        tempPos = new Vector3(0, sign * mPosParam.y, 0);
                        // The first child goes one row beyond the far-column child of the target
                        // row. Each later child steps one cell sideways from the child that was
                        // just inserted, so a top row fills right to left and a bottom row fills
                        // left to right.
                        child.localPosition = mCache[targetIndex + sign * (mMaxPerLine - 1)].localPosition + tempPos;
                    }
                    else
                    {
                        tempPos = new Vector3(-sign * mPosParam.x, 0, 0);
                        child.localPosition = mCache[targetIndex].localPosition + tempPos;
                    }
                }



                // Removing then inserting keeps mCache in display order, so index 0 and lastIndex
                // stay the two ends.
                mCache.RemoveAt(sourceIndex);
                mCache.Insert(targetIndex, child);

                // This reduces to sourceNum <= targetNum. A move to the bottom after item 20
                // numbers the children 21, 22, 23, and a move to the top before item 12 numbers
                // them 11, 10, 9.
                int dataIndex = sourceNum + i <= targetNum + i ? targetNum + 1 + i : targetNum - 1 - i;              
                child.name = Utils.getFourStrByZero(dataIndex);
                // Indices past the data are hidden, and mtoChange is called only for the children
                // that stay active.
                if (dataIndex >= mMaxCount)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    if (!child.gameObject.activeInHierarchy)
                    {
                        child.gameObject.SetActive(true);
                    }
                    if (mtoChange != null) { mtoChange(child.gameObject); }
                }
            }
        }
	}
}
