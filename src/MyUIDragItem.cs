using UnityEngine;

/// <summary>
/// 拖动换位: a placed item (a hero on the formation board) that can be dragged onto another slot.
/// Items and slots are named by their slot number. Dropped on a slot or on another item, the item
/// takes that slot, the item that was there moves to the slot it left, and dragFinishDelegate gets
/// the new and the old slot names. Dropped anywhere else, it goes back.
/// </summary>
public class MyUIDragItem : MonoBehaviour
{
    public delegate void DragFinishDelegate(string newName, string oldName);

    /// <summary>Told of each swap: the slot the item moved to and the slot it came from.</summary>
    public DragFinishDelegate dragFinishDelegate;

    private Transform mTrans;
    private Vector3 mStartPos;
    private bool mIsDragging;

    void Awake()
    {
        mTrans = transform;
    }

    void OnDragStart()
    {
        if (mTrans == null)
        {
            mTrans = transform;
        }
        mStartPos = mTrans.localPosition;
        mIsDragging = true;
    }

    void OnDrag(Vector2 delta)
    {
        if (!mIsDragging)
        {
            return;
        }
        Vector3 scale = mTrans.parent != null ? mTrans.parent.lossyScale : Vector3.one;
        float sx = scale.x != 0f ? scale.x : 1f;
        float sy = scale.y != 0f ? scale.y : 1f;
        mTrans.localPosition = mTrans.localPosition + new Vector3(delta.x / sx, delta.y / sy, 0f);
    }

    void OnDragEnd()
    {
        if (!mIsDragging)
        {
            return;
        }
        mIsDragging = false;
        GameObject surface = UICamera.hoveredObject;
        string oldName = mTrans.name;
        int slot;
        if (surface == null || surface == gameObject || !int.TryParse(surface.name, out slot) || surface.name == oldName)
        {
            mTrans.localPosition = mStartPos;
            return;
        }
        string newName = surface.name;
        Transform parent = mTrans.parent;

        // The item already in that slot, if any, takes the slot this one left.
        Transform other = null;
        if (parent != null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child != mTrans && child.name == newName)
                {
                    other = child;
                    break;
                }
            }
        }
        Vector3 target;
        if (other != null)
        {
            target = other.localPosition;
            other.localPosition = mStartPos;
            other.name = oldName;
        }
        else if (parent != null)
        {
            target = parent.InverseTransformPoint(surface.transform.position);
            target.z = mStartPos.z;
        }
        else
        {
            target = surface.transform.position;
        }
        mTrans.localPosition = target;
        mTrans.name = newName;

        if (dragFinishDelegate != null)
        {
            dragFinishDelegate(newName, oldName);
        }
    }
}
