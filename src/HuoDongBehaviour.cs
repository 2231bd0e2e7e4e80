using System.Collections;
using UnityEngine;

/// <summary>
/// 活动: the activities screen, whose panels (the month card, the shops) start invisible and fade
/// in once their data has arrived.
/// </summary>
public class HuoDongBehaviour : BaseMonoBehaviour
{
    /// <summary>
    /// Fades a panel in: after delay seconds its alpha rises from 0 to 1 over duration seconds.
    /// Stops quietly if the panel is destroyed on the way.
    /// </summary>
    public static IEnumerator Set_Alpha(UIWidget widget, float delay, float duration)
    {
        if (widget == null)
        {
            yield break;
        }
        widget.alpha = 0f;
        yield return new WaitForSeconds(delay);
        float time = 0f;
        while (time < duration)
        {
            if (widget == null)
            {
                yield break;
            }
            time += Time.deltaTime;
            widget.alpha = Mathf.Clamp01(time / duration);
            yield return null;
        }
        if (widget != null)
        {
            widget.alpha = 1f;
        }
    }
}
