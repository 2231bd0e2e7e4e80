using UnityEngine;

/// <summary>
/// Result panel of a won tower fight (child "Slt_Win" of CXL_Battle): the stars won in the fight
/// (star_1 to star_3 shown), the stars it adds, and the attribute and the reward it earned.
/// </summary>
public class BattleSltWin : BattleData
{
    private const int MaxStar = 3;

    private GameObject[] stars = new GameObject[MaxStar];
    private UILabel getStarText;
    private UILabel shuXingText;
    private UILabel jiangLiText;

    void Awake()
    {
        Transform tf = transform;
        for (int i = 0; i < MaxStar; i++)
        {
            stars[i] = tf.Find("stars/star_" + (i + 1)).gameObject;
        }
        getStarText = tf.Find("getStarText").GetComponent<UILabel>();
        shuXingText = tf.Find("shuXingText").GetComponent<UILabel>();
        jiangLiText = tf.Find("jiangLiText").GetComponent<UILabel>();
    }

    /// <summary>Shows the first num stars and hides the rest.</summary>
    public void setStar(int num)
    {
        for (int i = 0; i < MaxStar; i++)
        {
            stars[i].SetActive(i < num);
        }
    }

    public void setGetStarText(string text)
    {
        getStarText.text = text;
    }

    public void setShuXingText(string text)
    {
        shuXingText.text = text;
    }

    public void setJiangLiText(string text)
    {
        jiangLiText.text = text;
    }
}
