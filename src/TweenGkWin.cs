/*
 * Animates a sprite's fillAmount between two values and, when a label is attached, writes an
 * interpolated count over a fixed maximum to it. Begin sets the tween up on the sprite's object;
 * setData attaches the label and finds the sprite if none is set.
 */
using UnityEngine;

public class TweenGkWin : UITweener
{
    public UISprite mSprite;
    public UILabel mLabel;
    public float from = 0f;
    public float to = 0f;
    public int fromLabel;
    public int toLabel;
    public int maxLabel;
     
    public float value
    {
        get { return mSprite.fillAmount; }
        set { mSprite.fillAmount = value; }
    }

    public void setData(UILabel label)
    {
        mLabel = label;
        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) 
    { 
        // Linear blend: with from 0.2, to 0.8 and factor 0.5, fill becomes 0.5.
        value = from * (1f - factor) + to * factor;
        if (mLabel != null)
        {
            // The count is rounded: fromLabel 10, toLabel 30, factor 0.25 and maxLabel 50 give
            // "15/50".
            mLabel.text = string.Format("{0}/{1}", Mathf.RoundToInt(fromLabel * (1f - factor) + toLabel * factor), maxLabel);
        }
    }

    static public TweenGkWin Begin(UISprite sprite, float lto, int flabel, int tlabel, int max, float duration)
    {
        TweenGkWin comp = UITweener.Begin<TweenGkWin>(sprite.gameObject, duration);
        comp.mSprite = sprite;
        // Starts from the current fill, so the bar continues from where it stands.
        comp.from = sprite.fillAmount;
        comp.to = lto;
        comp.fromLabel = flabel;
        comp.toLabel = tlabel;
        comp.maxLabel = max;
        // With no positive duration, the tween jumps straight to its end state and is switched
        // off.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
