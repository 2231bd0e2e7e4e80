/*
 * Shows the guild join view when the player's recorded guild ID is "0" and the guild info view
 * otherwise, and wires the back button to the home scene.
 */
using UnityEngine;

/// <summary>
/// 宗派
/// </summary>
public class ZENRIDEXZongPaiShouYeBehaviour : BaseMonoBehaviour {

    private Transform _mTran;
    private GameObject _zongPai_Info;
    private GameObject _zongPaiJoin_Info;

    void Awake()
    {
        IsNeedFreshView = true;
        _mTran = transform;
        _zongPai_Info               = _mTran.FindChild("ZENRIDEX_ZongPai_Info").gameObject;
        _zongPaiJoin_Info             = _mTran.FindChild("ZENRIDEX_ZongPaiJoin_Info").gameObject;
        //返回首页
        GetEventListener(_mTran.FindChild("DQ_titleBack/right_btn/btn_back").gameObject).onClick = (GameObject)=>{
			toSceneView ("DQ_Shouye_UI");
		};
    }

	/// <summary>
	/// Awake sets this flag and OnEnable clears it after one refresh, so later enables keep the
	/// current view until the public flag is set true again.
	/// </summary>
	public static bool IsNeedFreshView = true;

    void OnEnable()
    {
		if(!IsNeedFreshView)
		{
			return ;
		}
		InitView();
		IsNeedFreshView = false;
    }

    void InitView() {
        if (ApplicationData.MenPaiInfo.zongPaiID == "0") {
            _zongPaiJoin_Info.SetActive(true);
            _zongPai_Info.SetActive(false);
        }
        else {
            _zongPaiJoin_Info.SetActive (false);
            _zongPai_Info.SetActive(true);
        }
    }


}
