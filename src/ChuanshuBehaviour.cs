using UnityEngine;

/// <summary>
/// The letters panel (ZENRIDEX_ChuanShu), added under Public_UI by the home screen. Its
/// "exit_btn" closes it; mCall then runs, so the opener can refresh what the letters changed.
/// </summary>
public class ChuanshuBehaviour : BaseMonoBehaviour
{
    public PublicFuntion.CallGetNull mCall;

    void Awake()
    {
        GetEventListener(transform.Find("exit_btn").gameObject).onClick = OnExit;
    }

    private void OnExit(GameObject go)
    {
        if (mCall != null)
        {
            mCall();
        }
        Destroy(gameObject);
    }
}
