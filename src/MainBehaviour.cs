/*
 * Entry scene behaviour. The first Awake in the process loads the sound prefab if it is absent. If
 * IsAnySDK is set, it initialises the SDK and shows the background from the SDK's init callback;
 * otherwise it shows it at once. Later Awakes, after the static flag is set, call SDK login and
 * show the background directly. Tapping the background starts SDK login or loads LoginOrRegister.
 */
using UnityEngine;

public class MainBehaviour : BaseMonoBehaviour
{
	// Use this for initialization
    static bool isHaveInit = false;  
	void Awake() {
        if (!isHaveInit)
        {
            if (SoundMain == null)
            {
                SoundMain = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/DQ_SoundMain")) as GameObject;
                SoundMain.name = "SDKCallGo";
            }
            if (IsAnySDK)
            {
                SDkBehaviour.Instance.InitSDK();
                SDkBehaviour.Instance.InitSucmCall = () =>
                {
                    showMainView();
                };
            }
            else
            {
                showMainView();
            }
                   // Static, so the flag stays set when this scene is loaded again.
                   isHaveInit = true;
        }else
        {
                SDkBehaviour.Instance.login();
                showMainView(); 
        }

	}

    private void showMainView()
    {
        transform.Find("bg").gameObject.SetActive(true);
        GetEventListener(transform.Find("bg/bg").gameObject).onClick = onClick;
        ApplicationData.getMusicPrefs();
        SoundBehaviour.PlayBackgroundMusic(MusicState.ENTERGAME1);
    }

    /// <summary>
    /// Tapping the background starts SDK login or loads LoginOrRegister, depending on IsAnySDK.
    /// </summary>
    private void onClick(GameObject go)
    {
        if (IsAnySDK)
        {
            SDkBehaviour.Instance.login();
        }
        else
        {
            toSences("LoginOrRegister");
        }
    }
}
