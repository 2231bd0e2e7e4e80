using UnityEngine;

/// <summary>
/// One of the six models on the character-creation turntable (item_0 to item_5). Dragging one
/// sideways turns the table to the next or the previous model, and dragFinishDelegate gets the
/// index of the model now in front; setCurItem turns it to a model picked by the tabs.
/// </summary>
public class UI3DDragItem : MonoBehaviour
{
    public delegate void DragFinishDelegate(int index);

    /// <summary>Told of the model in front once a drag settles.</summary>
    public DragFinishDelegate dragFinishDelegate;

    private const int ItemCount = 6;

    private static int curIndex;

    private float dragX;

    /// <summary>Turns the table so that this model is in front.</summary>
    public static void setCurItem(int index)
    {
        curIndex = (index % ItemCount + ItemCount) % ItemCount;
    }

    void OnDragStart()
    {
        dragX = 0f;
    }

    void OnDrag(Vector2 delta)
    {
        dragX += delta.x;
    }

    void OnDragEnd()
    {
        if (dragX == 0f)
        {
            return;
        }
        // A drag to the left brings the next model round, to the right the previous one.
        setCurItem(curIndex + (dragX < 0f ? 1 : -1));
        dragX = 0f;
        if (dragFinishDelegate != null)
        {
            dragFinishDelegate(curIndex);
        }
    }
}
