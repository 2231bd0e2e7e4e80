using UnityEngine;

/// <summary>
/// 可拖动摄像机: sits on the camera that looks at a long list (the list stays, the camera moves).
/// Dragging on it moves the camera against the finger, along the axes maxDragVector allows; let go,
/// it keeps gliding with its momentum, slowing down, and springs back if it was pulled past where
/// it started. isDrag switches dragging off while the list is being rebuilt.
/// </summary>
public class MyUIDraggableCamera : MonoBehaviour
{
    /// <summary>
    /// The axes the camera moves along (a zero component locks that axis) and, on each, how far it
    /// may be pulled past its starting position.
    /// </summary>
    public Vector2 maxDragVector = Vector2.zero;

    /// <summary>Whether drags move the camera.</summary>
    public bool isDrag = true;

    /// <summary>The glide, in units a frame, that carries on after the finger lets go.</summary>
    public Vector2 currentMomentum = Vector2.zero;

    private const float Dampen = 9f;
    private const float SpringBack = 8f;

    private Transform mTrans;
    private Vector3 mStart;
    private bool mPressed;

    void Start()
    {
        mTrans = transform;
        mStart = mTrans.localPosition;
    }

    /// <summary>
    /// 停止: drops the momentum and any drag in progress, so the camera stays where it is.
    /// </summary>
    public void Stop()
    {
        currentMomentum = Vector2.zero;
        mPressed = false;
    }

    void OnPress(bool isPressed)
    {
        if (!isDrag)
        {
            return;
        }
        mPressed = isPressed;
        if (isPressed)
        {
            currentMomentum = Vector2.zero;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!isDrag)
        {
            return;
        }
        if (mTrans == null)
        {
            Start();
        }
        Vector2 move = new Vector2(maxDragVector.x != 0f ? -delta.x : 0f, maxDragVector.y != 0f ? -delta.y : 0f);
        moveBy(move);
        currentMomentum = currentMomentum * 0.5f + move * 0.5f;
    }

    void Update()
    {
        if (mTrans == null || mPressed || !isDrag)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (currentMomentum.magnitude > 0.01f)
        {
            moveBy(currentMomentum);
            currentMomentum = currentMomentum * Mathf.Max(0f, 1f - Dampen * dt);
        }
        else
        {
            currentMomentum = Vector2.zero;
        }
        // Pulled past the start: ease back to it.
        Vector3 pos = mTrans.localPosition;
        Vector3 back = pos;
        if (maxDragVector.y != 0f && pos.y > mStart.y)
        {
            back.y = Mathf.Lerp(pos.y, mStart.y, SpringBack * dt);
        }
        if (maxDragVector.x != 0f && pos.x < mStart.x)
        {
            back.x = Mathf.Lerp(pos.x, mStart.x, SpringBack * dt);
        }
        mTrans.localPosition = back;
    }

    /// <summary>Moves the camera, no further past its start than maxDragVector allows.</summary>
    private void moveBy(Vector2 move)
    {
        Vector3 pos = mTrans.localPosition + new Vector3(move.x, move.y, 0f);
        if (maxDragVector.y != 0f)
        {
            pos.y = Mathf.Min(pos.y, mStart.y + Mathf.Abs(maxDragVector.y));
        }
        if (maxDragVector.x != 0f)
        {
            pos.x = Mathf.Max(pos.x, mStart.x - Mathf.Abs(maxDragVector.x));
        }
        mTrans.localPosition = pos;
    }
}
