using UnityEngine;

/// <summary>
/// The fight result panel of the prefab CXL_Battle. Each kind of result (BattleType) is a child
/// panel named after its BattleType member ("Gk_Win", "Gk_Lost", "Qd_Dialog", "Slt_Win",
/// "Slt_Lost") that carries its BattleData script. Init shows the one panel asked for, and
/// GetData gives its data for the caller to fill. The "button" child closes the panel; its
/// listener is set by the caller.
/// </summary>
public class BattleBehaviour : MonoBehaviour
{
    private BattleData mData;

    public void Init(BattleType type)
    {
        string panelName = type.ToString();
        foreach (Transform child in transform)
        {
            if (child.GetComponent<BattleData>() != null)
            {
                child.gameObject.SetActive(child.name.Equals(panelName));
            }
        }
        Transform panel = transform.Find(panelName);
        panel.gameObject.SetActive(true);
        mData = panel.GetComponent<BattleData>();
        if (mData != null)
        {
            mData._button = transform.Find("button").gameObject;
        }
    }

    /// <summary>
    /// The data of the panel that Init showed; null before Init.
    /// </summary>
    public BattleData GetData()
    {
        return mData;
    }
}
