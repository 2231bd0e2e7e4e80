using System.Collections;
using UnityEngine;

/// <summary>
/// The win animation of the CXL_Battle panel, added to the panel by the screen that shows a won
/// fight. A panel the caller put off its place (above the screen) drops back into place, the win
/// banner pops, and after a short stay mCall runs once; the component then removes itself. The
/// panel's close button ("button") takes no taps until the animation is over.
/// </summary>
public class BattleWinAnim : MonoBehaviour
{
    private const float DropTime = 0.3f;
    private const float PopTime = 0.2f;
    private const float StayTime = 0.5f;

    public PublicFuntion.CallGetNull mCall;
    /// <summary>
    /// The panel is the team dungeon's (CXL_Battle_tdFuBen added under CXL_Battle), whose win
    /// banner is its "CXL_Widget_TopWin"; other panels use CXL_Battle's "win_title".
    /// </summary>
    public bool IsTdFuBen;

    public void PlayBattleWinAnim()
    {
        StartCoroutine(playAnim());
    }

    private IEnumerator playAnim()
    {
        BoxCollider buttonCollider = transform.Find("button").GetComponent<BoxCollider>();
        buttonCollider.enabled = false;
        if (transform.localPosition != Vector3.zero)
        {
            TweenPosition.Begin(gameObject, DropTime, Vector3.zero);
            yield return new WaitForSeconds(DropTime);
        }
        Transform banner = transform.Find(IsTdFuBen ? "CXL_Battle_tdFuBen/CXL_Widget_TopWin" : "win_title");
        banner.localScale = Vector3.one * 2f;
        TweenScale.Begin(banner.gameObject, PopTime, Vector3.one);
        yield return new WaitForSeconds(PopTime + StayTime);
        buttonCollider.enabled = true;
        if (mCall != null)
        {
            mCall();
        }
        Destroy(this);
    }
}
