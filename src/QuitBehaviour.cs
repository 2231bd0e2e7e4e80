/*
 * Turns an Escape key press into a back or quit action, from an object that survives scene loads.
 * On a press, Update disables the component and then takes one of three paths. If the home object
 * exists but is hidden, no fight, progress or dialog is showing and isNeedYindao is -1, it
 * switches to tab 0. Otherwise it hands quitting to the SDK, or builds a quit dialog whose two
 * buttons both call Quit_DialogOnClick, and only Button_sure re-enables the component.
 */
using UnityEngine;
using UnityEngine.Events;
public class QuitBehaviour : BaseMonoBehaviour {
    protected bool isClickedQuit = false;
    /// <summary>
    /// Static, so Quit_DialogOnClick closes the dialog most recently created by any instance.
    /// </summary>
    protected static GameObject quit_dialog;
    SEND_TYPE send_Type;
    public enum SEND_TYPE
    {
        KY = 0,
        QFDY = 1
    }
    void Awake()
    {
        // Kept across scene loads so Escape is handled on every screen, and the screen is kept
        // from dimming.
        DontDestroyOnLoad(this.gameObject);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    void OnEnable()
    {
        isClickedQuit = false;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            isClickedQuit = true;
            // Disabling stops Update, so further presses cannot open a second dialog until
            // Button_sure sets enabled back to true.
            enabled = false;
            if (isClickedQuit)
            {
                isClickedQuit = false;
                if (shouye_obj != null && !shouye_obj.activeSelf && !isFight && !isshowProcess && !IsHaveDialog() && ApplicationData.MenPaiInfo.isNeedYindao == -1)
                {
                    TabControllerBehaviour.ToTabView(0);
                }
                else
                {
                    this.unlockEvent();
                    if(IsAnySDK)
                    {
                        SDkBehaviour.Instance.QuitSdk();
                    }
                    else
                    {
                        quit_dialog = (GameObject)Instantiate(Resources.Load("Prefabs/DQ_quit_dialog"));
                        if (Public_UI == null)
                        {
                            addChildToParent(Camera.main.gameObject, quit_dialog);
                        }
                        else
                        {
                            addChildToParent(Public_UI, quit_dialog);
                        }
                        GetEventListener(quit_dialog.transform.Find("Add/btns/Button_sure").gameObject).onClick = Quit_DialogOnClick;
                        GetEventListener(quit_dialog.transform.Find("Add/btns/Button_cancel").gameObject).onClick = Quit_DialogOnClick;
                    }
                }
            }
        }
    }
    void Quit_DialogOnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "Button_cancel":
                Application.Quit();
                break;
            case "Button_sure":
                closeDialog(quit_dialog);
                enabled = true;
                break;
            default:
                break;
        }

    }
}
