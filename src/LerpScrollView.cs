using UnityEngine;

/// <summary>
/// 平滑滚动: sits on a scroll view and glides it to a set position on game time, the content
/// moving while the clip window stays put (as a drag would move it). Set 'to', then PlayLerp.
/// </summary>
public class LerpScrollView : MonoBehaviour
{
    /// <summary>The scroll view's local position to glide to.</summary>
    public Vector3 to;

    /// <summary>How fast it closes in: the share of the remaining way covered per second.</summary>
    private const float Speed = 10f;

    private UIScrollView mScrollView;
    private UIPanel mPanel;
    private bool mIsPlaying;

    /// <summary>
    /// 播放: starts gliding to 'to' from where the scroll view is now; a drag's momentum or a
    /// spring already moving it is stopped.
    /// </summary>
    public void PlayLerp()
    {
        findView();
        if (mScrollView != null)
        {
            mScrollView.currentMomentum = Vector3.zero;
            mScrollView.DisableSpring();
        }
        mIsPlaying = true;
        enabled = true;
    }

    void Update()
    {
        if (!mIsPlaying)
        {
            return;
        }
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, to, Speed * Time.deltaTime);
        if ((after - to).sqrMagnitude < 0.25f)
        {
            after = to;
        }
        moveBy(after - before);
        if (after == to)
        {
            mIsPlaying = false;
        }
    }

    private void moveBy(Vector3 delta)
    {
        if (mScrollView != null)
        {
            mScrollView.MoveRelative(delta);
        }
        else
        {
            transform.localPosition = transform.localPosition + delta;
            if (mPanel != null)
            {
                mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - delta.x, mPanel.clipOffset.y - delta.y);
            }
        }
    }

    private void findView()
    {
        if (mScrollView == null)
        {
            UIScrollView[] views = GetComponents<UIScrollView>();
            mScrollView = views.Length > 0 ? views[0] : null;
        }
        if (mPanel == null)
        {
            UIPanel[] panels = GetComponents<UIPanel>();
            mPanel = panels.Length > 0 ? panels[0] : null;
        }
    }
}
