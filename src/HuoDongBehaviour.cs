using UnityEngine;
using System.Collections;

/// <summary>
/// 活动: the screens that fill a list from a reply (the shops, the month card) keep their widget
/// transparent until the data is in, then fade it in with Set_Alpha.
/// </summary>
public class HuoDongBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// 渐显: waits delay seconds, then brings the widget's alpha up to 1 over duration seconds.
    /// </summary>
    public static IEnumerator Set_Alpha(UIWidget widget, float delay, float duration)
    {
        yield return new WaitForSeconds(delay);
        if (widget != null)
        {
            TweenAlpha.Begin(widget.gameObject, duration, 1f);
        }
    }
}
