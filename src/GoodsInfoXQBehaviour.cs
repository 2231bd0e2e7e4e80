/*
 * Shows a goods detail view for whatever GoodsInfo is in the static show_goodsInfo, and returns to
 * the view named in backView. Awake wires the close button once. Every OnEnable re-runs a
 * coroutine that binds the back button and finds the detail transforms on the first run only, then
 * refills the labels and icon. Callers must set both statics before enabling the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 物品详情
/// </summary>
public class GoodsInfoXQBehaviour : BaseMonoBehaviour {
    private Transform mTransform;
    public static string backView = string.Empty;       //返回界面
    public static GoodsInfo show_goodsInfo;             //物品实体相关信息
    private bool IsInitFinish;                          //是否已经初始化控件
    private Transform jineng_bg_tf;
    private Transform Left_bottom_tf;
    private GameObject scroll;
    private GameObject once_btn;                        //关闭UI界面

	#region Unity回调
    void Awake() {
		AwakeInitView ();
	}

	private void AwakeInitView(){
		mTransform = transform;
		// Awake runs before OnEnable, so scroll is set before InitViewByEnumerator searches under
		// it.
		scroll = mTransform.GetComponentInChildren<UIDragScrollView> ().gameObject;
		once_btn = mTransform.Find ("jinneng_btn/once_btn").gameObject;
		GetEventListener (once_btn).onClick = ButtonOnclick;
	}
	
	//更新初始化数据
	void OnEnable() {
		StartCoroutine (InitView ());
	}
	
	private IEnumerator InitView() {
		yield return StartCoroutine (InitViewByEnumerator ());
	}
	
	private IEnumerator InitViewByEnumerator() {
		//初始化控件坐标，之初初始化执行一次
		if (!IsInitFinish) {
			IsInitFinish = true;
			GetEventListener (mTransform.Find ("DQ_titleBack/right_btn/btn_back").gameObject).onClick = ButtonOnclick;
			jineng_bg_tf = scroll.transform.Find ("Left_top/jineng_bg");
			Left_bottom_tf = scroll.transform.Find ("Left_bottom");
		}
		doThenLogic ();
		yield return 0;
    }
	#endregion

    //逻辑
    private void doThenLogic() {
        // show_goodsInfo must be non-null here, since it is read without a check.
        jineng_bg_tf.Find("name").GetComponent<UILabel>().text = show_goodsInfo.name;
        jineng_bg_tf.Find("kuang/icon").GetComponent<UISprite>().spriteName = show_goodsInfo.ImageID;
        Left_bottom_tf.Find("back2/jn_labl").GetComponent<UILabel>().text = show_goodsInfo.all_explain;
        setEquKuangSprite(jineng_bg_tf.Find("kuang").GetComponent<UISprite>(), show_goodsInfo);
    }

    //按钮响应事件
    private void ButtonOnclick(GameObject go) {
        switch (go.name)
        {
            case "btn_back":
            case "once_btn":
                // Both buttons lead to the same view, backView.
                toSceneView(backView);
                break;
        }
    }
}
