/*
 * Edits a sect's icon, join type and level requirement. Init seeds these from the caller. The
 * buttons, the level input and the icon picker change them locally, and the Yes button sends them
 * in a single request. When the request succeeds, busiFinish reports the chosen values through
 * mCall and closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZongpaiSheZhiBehaviour : BaseMonoBehaviour {

    /// <summary>
    /// Receives the icon sprite id, the level requirement and the join-type index once the server
    /// accepts the change.
    /// </summary>
    public delegate void EndCall(string spName, int dj, int sq);
    public EndCall mCall;

    private string zpId;
    private int zpLeixin;

    private UISprite spIcon;
    private EventDelegate InputOk = new EventDelegate();
    private Transform mTran;
    private UILabel lbl_type;
    private UILabel lbl_dj;
    private UIInput Input_dj;
    /// <summary>
    /// Runs when the level input is submitted. It parses the text and clamps negative results to 0;
    /// there is no upper limit here.
    /// </summary>
    private void InputOkFunc()
    {
        dengji = Utils.str2Int(Input_dj.value);
        if (dengji < 0)
        {
            dengji = 0;
            Input_dj.value = "0";

        }
    }
    private int dengji;
    private int typeIndex;
    /// <summary>
    /// The join type is an index into this array, so Init's sq and typeIndex must stay within 0..1.
    /// </summary>
    private string[] typeString = { "所有人都可以加入", "需要申请才能加入" };
    private string sel_icon_id;
    private string sel_gen_id;

    void Awake()
    {
        mTran = this.transform;
        spIcon = mTran.Find("Auto/tubiao/title/title_icon").GetComponent<UISprite>();
        lbl_type = mTran.Find("Auto/leixin/Label").GetComponent<UILabel>();
        lbl_dj = mTran.Find("Auto/dengji/input").GetComponent<UILabel>();
        Input_dj = mTran.Find("Auto/dengji/input").GetComponent<UIInput>();
        InputOk.target = this;
        // NGUI's EventDelegate finds the method by this name string, so renaming InputOkFunc
        // silently breaks the hookup.
        InputOk.methodName = "InputOkFunc";
        Input_dj.onSubmit.Add(InputOk);


        GetEventListener(mTran.Find("Auto/tubiao/title").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/tubiao/tubiao_btn").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/leixin/leixin_btn0").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/leixin/leixin_btn1").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/dengji/dj_btn1").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/dengji/dj_btn0").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/btnYes").gameObject).onClick = ButtonOnClick;
        GetEventListener(mTran.Find("Auto/exit_btn").gameObject).onClick = ButtonOnClick;
    }

    void Start()
    {


    }



    /// <summary>
    /// Both the icon id and the selected gen id start as the icon string passed in. The chadui
    /// argument is not read.
    /// </summary>
    public void Init(string id,string icon, int dj, int sq,int chadui)
    {
        zpId = id;
        string _s =icon.ToString();
        sel_icon_id = 
        sel_gen_id = _s;
        spIcon.spriteName = _s;
        dengji = dj;
        lbl_dj.text = dj.ToString();
        Input_dj.value = dj.ToString();

        typeIndex = sq;
        lbl_type.text = typeString[sq];


    }

    void ButtonOnClick(GameObject go)
    {

        switch (go.name)
        {
            case "exit_btn":
                closeDialog(gameObject);
                break;
            case "btnYes":
                showProcess();
                // Sends the icon id, the type index and the level; the trailing "0" is fixed.
                SendWCFRequest(22, 13, Utils.str2Int(getGroupId()), getMacAddress(), new string[] { sel_icon_id, typeIndex.ToString(), dengji.ToString() ,"0"});
                break;
            case "tubiao_btn":
            case "title":
                showZongPaiIconSelDialog();
                break;
            case "leixin_btn0":
                if (typeIndex > 0)
                {
                    typeIndex--;
                    lbl_type.text = typeString[typeIndex];
                }
                break;
            case "leixin_btn1":
                if (typeIndex < typeString.Length - 1)
                {
                    typeIndex++;
                    lbl_type.text = typeString[typeIndex];
                }
                break;
            // The level never goes below 0 through the buttons; the increase button has no upper
            // bound.
            case "dj_btn0":
                if (dengji < 1)
                {
                    dengji=0;
                }
                else
                {
                    dengji--;
                }
                Input_dj.value = dengji.ToString();
                break;
            case "dj_btn1":
                dengji++;
                Input_dj.value = dengji.ToString();
                break;
        }
    }

    /// <summary>
    /// The reply contents are ignored; success alone triggers the callback and closes the dialog.
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        showToast("设置成功！");
        if (mCall != null)
        {
            mCall(sel_icon_id, dengji, typeIndex);
        }
        closeDialog(gameObject);

    }

    /// <summary>
    /// Builds one row per entry in HaveOpenDiziList by cloning the template row, then destroys the
    /// template. Each row's name is produced from its list index, and the click handler maps that
    /// name back to the entry. A row is marked as selected when its GenId equals sel_gen_id.
    /// </summary>
    public void showZongPaiIconSelDialog()
    {
        List<Dizi> list_dizi = DBData.HaveOpenDiziList;
        GameObject _dialog = showDialog(DialogNameType.DQ_ZongPaiSelIcon.ToString());
        AutoFindWidget _Awf = AutoFindWidget.Get(_dialog);
        _Awf.setCallBack(delegate(GameObject go)
        {
            if (go.name == "close_btn")
            {
                closeDlgDialog();
            }
        });
        UIScrollView _scroll = _Awf.MyGetComponentByName<UIScrollView>("Scroll View");
        _scroll.panel.depth = 45;
        UIGrid _grid = _Awf.MyGetComponentByName<UIGrid>("Grid");
        GameObject _item = _Awf.MyGetComponentByName<Transform>("item").gameObject;
        Dizi _dizi = null;
        for (int i = 0, j = list_dizi.Count; i < j; i++)
        {
            Transform _tran = NGUITools.AddChild(_grid.gameObject, _item).transform;
            _tran.name = Utils.getFourStrByZero(i);
            _dizi = list_dizi[i];
            _tran.Find("gen").GetComponent<UISprite>().spriteName = _dizi.ImageID;
            _tran.Find("xuanzhong").gameObject.SetActive(_dizi.GenId == sel_gen_id);
            _tran.gameObject.SetActive(true);
            // The handler reassigns _dizi from the clicked row's name, so it never relies on the
            // value the loop left in that shared variable.
            GetEventListener(_tran.gameObject).onClick = delegate(GameObject go)
            {
                _dizi = list_dizi[Utils.str2Int(go.name)]; //修改选中武将
                spIcon.spriteName = _dizi.ImageID;
                sel_icon_id = _dizi.ImageID;
                sel_gen_id = _dizi.GenId;
                closeDlgDialog();
            }; 
        }
        _grid.Reposition();
        Destroy(_item);


    }
}
