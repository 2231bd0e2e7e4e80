using UnityEngine;

/// <summary>
/// The dungeon screen (Zyx_FuBen_UI, tab 3): the dungeon menu and the dungeon panels sit under it
/// and share its title bar. The back button's tap goes to mCallBack, which whichever of them is
/// showing sets when it is enabled (the menu goes home, a panel steps back or returns to the menu).
/// </summary>
public class FuBenBehaviour : MonoBehaviour
{
    public static UIEventListener.VoidDelegate mCallBack;

    void Awake()
    {
        UIEventListener.Get(transform.Find("title_back/right_btn/btn_back").gameObject).onClick = OnBackClick;
    }

    private void OnBackClick(GameObject go)
    {
        if (mCallBack != null)
        {
            mCallBack(go);
        }
    }
}
