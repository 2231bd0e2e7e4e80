using UnityEngine;
using System.Collections;

/// <summary>
/// 内丹品级滚动: sits on the row of grade icons of the pill furnace. setCenterByIndex glides the row
/// sideways on game time until the icon at that place (its child index) is in the middle, and
/// enlarges that icon while the others go back to their size. The glide runs as the coroutine
/// "Move", which a caller may stop by name.
/// </summary>
public class CxlNeiDanAnimation : MonoBehaviour
{
    private const float Duration = 0.3f;
    private const float CenterScale = 1.2f;

    /// <summary>
    /// 居中: glides the icon at this child index to the middle.
    /// </summary>
    public void setCenterByIndex(int index)
    {
        if (index < 0 || index >= transform.childCount)
        {
            return;
        }
        StopCoroutine("Move");
        StartCoroutine("Move", index);
    }

    private IEnumerator Move(int index)
    {
        Transform tf = transform;
        Transform center = tf.GetChild(index);
        Vector3 from = tf.localPosition;
        Vector3 to = new Vector3(-center.localPosition.x * tf.localScale.x, from.y, from.z);
        int count = tf.childCount;
        Vector3[] scaleFrom = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            scaleFrom[i] = tf.GetChild(i).localScale;
        }
        float time = 0f;
        while (time < Duration)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time / Duration);
            // Ease out: fast at first, settling on the place.
            t = 1f - (1f - t) * (1f - t);
            tf.localPosition = Vector3.Lerp(from, to, t);
            for (int i = 0; i < count && i < tf.childCount; i++)
            {
                float target = i == index ? CenterScale : 1f;
                tf.GetChild(i).localScale = Vector3.Lerp(scaleFrom[i], Vector3.one * target, t);
            }
            yield return null;
        }
        tf.localPosition = to;
        for (int i = 0; i < count && i < tf.childCount; i++)
        {
            tf.GetChild(i).localScale = Vector3.one * (i == index ? CenterScale : 1f);
        }
    }
}
