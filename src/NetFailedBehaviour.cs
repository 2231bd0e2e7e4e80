/*
 * Handles the network-failure screen's two buttons: quit loads the Main scene when IsAnySDK is
 * set, or LoginOrRegister otherwise, and retry calls mCall if one is assigned.
 */
using UnityEngine;

public class NetFailedBehaviour : BaseMonoBehaviour {


    public GameObject quitBtn;

    public GameObject reTryBtn;

    public PublicFuntion.CallGetNull mCall;

    public enum SEND_TYPE
    {
        KY,
        QFDY
    }
    private SEND_TYPE send_Type;

	// Use this for initialization
	void Start () {
        GetEventListener(quitBtn).onClick = (go)=>{
            if (IsAnySDK)
            {
                toSences("Main");
            }
            else{
                toSences("LoginOrRegister");
            }
        };

        GetEventListener(reTryBtn).onClick = (go) => {
            if (mCall != null)
            {
                mCall();
            }
        };
	}
	
	
}
