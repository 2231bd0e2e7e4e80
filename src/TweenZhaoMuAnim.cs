/*
 * Plays the reward reveal for a draw. PlayZhaoMuAnim shows the panel and starts a coroutine that
 * builds reward items from goods_str, shakes a box, grows a light and plays a texture animation
 * whose end callback pops the rewards out one at a time. When a reward is a Dizi, the popping loop
 * stops, spawns a person-animation prefab and resumes through that prefab's close callback. The
 * again button compares currency with the cost worked out in addGoodsData and sends a request;
 * busiFinish stores the returned goods string, replays the sequence and passes the cost to the
 * matching currency setter. list and goods_list are parallel by index, and jumpGoodIndex and
 * isPlayPersonAnim carry progress across coroutine restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 招募动画播放
/// </summary>
public class TweenZhaoMuAnim : BaseMonoBehaviour
{
    /// <summary>
    /// Also picks the currency sprite, the base cost and the count sent with the request; only 1, 2
    /// and 3 set a cost in addGoodsData.
    /// </summary>
    public int zhaoMuType = 1;//1招财 2招贤 3九节
    Transform mTrans;

    /// <summary>
    /// Index of the next reward to pop. PlayZhaoMuAnim resets it to 0, and it persists when
    /// playjumpGoodAnim is restarted, so the loop resumes at the reward where it stopped.
    /// </summary>
    int jumpGoodIndex;
    /// <summary>
    /// Each addGetgoodsItemValue call appends to goods_list right after the matching item is added
    /// here, so the same index in both lists refers to the same reward.
    /// </summary>
    List<GameObject> list = null;//背景奖励显示组件；
    List<System.Object> goods_list = null;//所获奖励集合
    GameObject box;
    GameObject light_obj;
    GameObject Grid;
    /// <summary>
    /// Comma-separated entries, each star-separated as id*num with optional third and fourth
    /// fields. For example "a*1,b*5" yields two grid items. Every entry needs at least two fields
    /// because arr[1] is read unconditionally.
    /// </summary>
    public string goods_str;

    /// <summary>
    /// Cost of the next draw. addGoodsData sets it, ButtonClick compares it with the balance, and
    /// busiFinish passes it to setYinliang or setGold.
    /// </summary>
    int money;
    /// <summary>
    /// Set when a person animation starts. When playjumpGoodAnim resumes on the same Dizi entry, it
    /// sees true, clears the flag and pops that item instead of launching the animation again.
    /// </summary>
    bool isPlayPersonAnim = false;

    static Dictionary<string, int> _dicIndex;

    //播放招募动画
    public void PlayZhaoMuAnim()
    {
        // Alpha is restored here because ButtonClick hides the panel with alpha 0 before sending a
        // new request.
        jumpGoodIndex = 0;
        mTrans = transform;
        mTrans.GetComponent<UIPanel>().alpha = 1;
        mTrans.gameObject.SetActive(true);

        StartCoroutine(_playZhaoMuAnim());
    }

    /// <summary>
    /// 添加所获道具数据
    /// </summary>
    void addGoodsData()
    {
        // Both lists are recreated on every run, so indexes never mix rewards from an earlier
        // draw.
        list = new List<GameObject>();
        goods_list = new List<object>();

        string[] arrs = goods_str.Split(',');

        GameObject obj_suo = mTrans.Find("btn_widget/again_zhaomu").gameObject;
        // Handlers are assigned with = rather than +=, so rebuilding on each draw replaces the
        // handlers instead of stacking them.
        GetEventListener(obj_suo).onClick = ButtonClick;
        GetEventListener(mTrans.Find("btn_widget/btn_anim_back").gameObject).onClick = ButtonClick;
        GameObject item_go = mTrans.Find("Item").gameObject;
        // With several entries, clones of the Item template go into Grid. With one entry, the
        // template itself is used.
        if (arrs.Length > 1)
        {
            Grid = mTrans.Find("Grid").gameObject;
            string str = string.Empty;
            for (int i = 0; i < arrs.Length; i++)
            {
                str = Utils.getFourStrByZero(i);
                GameObject obj;
                // Children are looked up by their generated name and reused, so a second draw does
                // not add duplicates; missing ones are cloned from item_go.
                if(Grid.transform.FindChild(str) == null)
                {
                    obj = NGUITools.AddChild(Grid, item_go);
                }
                else
                {
                    obj = Grid.transform.FindChild(str).gameObject;
                }

               
                // Scale zero keeps the item hidden until playItemjumpGoodAnim scales it up.
                obj.transform.localScale = Vector3.zero;
                list.Add(obj);
                // The name must be set before addGetgoodsItemValue, which parses it with
                // Utils.str2Int into a depth offset.
                obj.name = Utils.getFourStrByZero(i);
                obj.GetComponent<UIWidget>().alpha = 1;
                string[] arr = arrs[i].Split('*');
                addGetgoodsItemValue(obj, arr[0], arr[1], true, arr.Length > 2 ? arr[2] : null, arr.Length > 3 ? arr[3] : null);

                // Copied into a local so each lambda captures its own iteration's id.
                var id = arr[0];
                GetEventListener(obj).onClick = (gogogo) =>
                {
                    showInfoDialog(id, string.Empty);
                };
            }

            // Runs once after all children exist so the grid lays them out together.
            Grid.GetComponent<UIGrid>().Reposition();
        }
        else
        {
            item_go.transform.localScale = Vector3.zero;
            list.Add(item_go);
            item_go.GetComponent<UIWidget>().alpha = 1;
            string[] arr = arrs[0].Split('*');
            addGetgoodsItemValue(item_go, arr[0], arr[1], true, arr.Length > 2 ? arr[2] : null, arr.Length > 3 ? arr[3] : null);
            GetEventListener(item_go).onClick = (gogogo) =>
            {
                showInfoDialog(arr[0], string.Empty);
            };
        }
        //初始化
        bool isMore = list.Count > 1 && zhaoMuType != 3;
        // isMore excludes type 3, so type 3 never uses the multiplied cost. Example: type 2 with
        // nine grid items makes isMore true and money 300 * 9 = 2700; type 3 with nine items stays
        // at 400.
        switch (zhaoMuType)
        {
            case 1:
                mTrans.Find("btn_widget/money_bg/money").GetComponent<UISprite>().spriteName = "coin";
                money = 10000;
                break;
            case 2:
                mTrans.Find("btn_widget/money_bg/money").GetComponent<UISprite>().spriteName = "gold";
                money = 300;
                break;
            case 3:
                mTrans.Find("btn_widget/money_bg/money").GetComponent<UISprite>().spriteName = "gold";
                money = 400;
                break;
        }

        // The multiplier is a fixed 9, not list.Count.
        if (isMore)
        {
            obj_suo.transform.FindChild("jiujie_sp").gameObject.SetActive(true);
            obj_suo.transform.FindChild("sp").localPosition = new Vector3(10, -4, 0);
            money *= 9;
            obj_suo.transform.FindChild("sp").GetComponent<UISprite>().spriteName = "jishi_3";
            obj_suo.GetComponent<UISprite>().spriteName = "btn_title_haohua";
        }
        else
        {
            obj_suo.transform.FindChild("jiujie_sp").gameObject.SetActive(false);
            obj_suo.transform.FindChild("sp").localPosition = new Vector3(2, -4, 0);
            obj_suo.transform.FindChild("sp").GetComponent<UISprite>().spriteName = "jishi_2";
            obj_suo.GetComponent<UISprite>().spriteName = "btn_title_haohua";
            obj_suo.GetComponent<UISprite>().spriteName = "btn_title_bg";
        }
        obj_suo.GetComponent<UISprite>().MakePixelPerfect();
        mTrans.Find("btn_widget/money_bg/Label").GetComponent<UILabel>().text = money + string.Empty;
    }

    //再次招募
    public void ButtonClick(GameObject go)
    {
        // The cases match the object names of the two buttons wired in addGoodsData.
        switch (go.name)
        {
            case "again_zhaomu":
                bool flag = false;
                // Type 1 checks getYinLiang; types 2 and 3 check getGold. Both compare against
                // money from the last addGoodsData.
                if (zhaoMuType == 1) {
                    flag = getYinLiang() >= money;
                } else {
                    flag = getGold() >= money;
                }
                if (!flag)//银两不足
                {
				    if(zhaoMuType==1) {
					    ShowBuyYinLiangDialog(null,"元宝不足,是否使用招财购买元宝?");
				    } else {
                        showToast("灵石不足，请充值！", null);
				    }
                    
                }
                else
                {
                    // Puts the box, light and items back in their pre-animation pose, since
                    // _playZhaoMuAnim moved the box up 200 and scaled it, so the next reveal
                    // starts from the same state.
                    mTrans.Find("btn_widget").gameObject.SetActive(false);
                    box.transform.localScale = Vector3.one;
                    box.transform.localPosition = Vector3.zero;
                    light_obj.transform.localScale = Vector3.one * 1.5f;
                    foreach (GameObject item in list)
                    {
                        item.transform.localScale = Vector3.zero;
                    }
                    mTrans.GetComponent<UIPanel>().alpha = 0;
                    shouDizi();
                }

                break;
            case "btn_anim_back":

                closeDialog(mTrans.gameObject);
                break;
        }
    }

    //再一次招募
    void shouDizi()
    {
        showProcess();
        // Request fields are the count, the type and "1". The count is 1 for type 3, otherwise the
        // previous draw's item count. For example, type 1 after nine items sends {"9","1","1"}.
        string[] arr = {zhaoMuType == 3 ? "1" : (list.Count + string.Empty),zhaoMuType + string.Empty ,"1" };
        SendWCFRequest(PackType.ac_zhaomu, 2, Utils.str2Int(getGroupId()), getMacAddress(), arr);
    }

    /// <summary>
    /// 网络处理完成回调
    /// </summary>
    protected override void busiFinish(List<string> result)
    {
        // result must have at least three elements; the third is the new goods string.
        goods_str = result[2];
        // The coroutine yields a frame before calling addGoodsData, so money still holds the cost
        // of the draw just made when the setter below runs.
        PlayZhaoMuAnim();

        if (zhaoMuType == 1)
        {
            setYinliang(money, false);
        }
        else
        {
            setGold(money, false);
        }
    }

    //为item组件添加数据
    void addGetgoodsItemValue(GameObject item, string id, string num, bool flag = false, string only_ID = null, string only_GenCodeID = null)
    {
        // The runtime type of the returned object selects which display branch below runs.
        System.Object so = Utils.GetOrAddCommonInfo(id, num, flag, only_ID, only_GenCodeID);
        goods_list.Add(so);
        Transform tf = item.transform;
        UISprite icon_sp = tf.Find("icon").GetComponent<UISprite>();
        UILabel num_lbl = tf.Find("num_bg/num_lbl").GetComponent<UILabel>();
        UILabel name_lbl = tf.Find("name").GetComponent<UILabel>();
        GameObject num_bg = tf.Find("num_bg").gameObject;
        GameObject suipian_sp = tf.Find("suipian").gameObject;
        UISprite vipKuang = tf.Find("vip_kuang").GetComponent<UISprite>();
        UISprite blackKuang = tf.Find("vip_kuang/black_bg").GetComponent<UISprite>();

        UISprite kuang = tf.Find("kuang").GetComponent<UISprite>();

        // The offset comes from the item's name, so each grid item shifts its layered sprites by
        // its own amount.
        int deep = Utils.str2Int(item.name);

        icon_sp.depth += deep;

        suipian_sp.GetComponent<UISprite>().depth += deep;

        num_lbl.GetComponent<UILabel>().depth += deep;

        vipKuang.GetComponent<UISprite>().depth += deep;

        kuang.depth += deep;


        num_bg.transform.FindChild("lv_bg").GetComponent<UISprite>().depth += deep;


        blackKuang.depth += deep;

        //显示道具数据
        if (so is GoodsInfo)//道具
        {
            suipian_sp.SetActive(false);
            num_bg.SetActive(true);
            GoodsInfo info = so as GoodsInfo;
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(false);
            SetImage(icon_sp, Good_IconAtlas, info.ImageID, false);
            setEquKuangSprite(kuang, so);
            name_lbl.text = info.name;
        }
        else if (so is EquInfo)//装备
        {
            EquInfo info = so as EquInfo;

            SetImage(icon_sp, Equ_IconAtlas, info.EquID, false);
            suipian_sp.SetActive(false);
            num_bg.SetActive(false);
            vipKuang.gameObject.SetActive(false);
            setEquKuangSprite(kuang, so);
            name_lbl.text = info.EquName;
        }
        else if (so is EquDuanZaoInfo)//锻造物品
        {
            EquDuanZaoInfo info = so as EquDuanZaoInfo;
            // The Dictionary indexer throws KeyNotFoundException if resultEquId is not in
            // Equ_Base_Dics.
            EquInfo equ = DBData.Equ_Base_Dics[info.resultEquId];
            SetImage(icon_sp, Equ_IconAtlas, equ.EquID, false);

            suipian_sp.SetActive(false);
            num_bg.SetActive(false);
            vipKuang.gameObject.SetActive(false);
            setEquKuangSprite(kuang, equ);

            // A background sprite is cloned from the icon on each call, and the icon's depth rises
            // by 3 so it draws above the clone.
            UISprite icon_bg_sp = NGUITools.AddChild(item.transform.gameObject, icon_sp.gameObject).GetComponent<UISprite>();
            SetImage(icon_bg_sp, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), "dzt_bg", false);
            icon_bg_sp.height = icon_bg_sp.width = 75;
            icon_sp.depth += 3;
            name_lbl.text = info.name;
        }
        else if (so is Dizi)//地仙
        {
            Dizi info = so as Dizi;

            SetImage(icon_sp, Gen_IconAtlas, info.ImageID, false);

            suipian_sp.SetActive(false);
            num_bg.SetActive(false);
            kuang.gameObject.SetActive(false); 
            vipKuang.gameObject.SetActive(true);

            // A VIP level above 0 selects the VIP frame at 90 px; otherwise the plain frame at 85
            // px is used. Both are suffixed by GenRank.
            if (getVip() > 0)
            {
                vipKuang.spriteName = "vip_kuang_rank_" + info.GenRank;
                vipKuang.height = vipKuang.width = 90;
            }
            else
            {
                vipKuang.spriteName = "kuang_rank_" + info.GenRank;
                vipKuang.height = vipKuang.width = 85;
            }
            name_lbl.text = info.GenName;
        }
        else if (so is HunPoInfo)//仙魂
        {
            HunPoInfo hp = so as HunPoInfo;
            // A soul shows its base Dizi's image and rank, looked up by SoulGenID.
            Dizi info = DBData.Dizi_Base_Dics[hp.SoulGenID];
            SetImage(icon_sp, Gen_IconAtlas, info.ImageID, false);
            suipian_sp.SetActive(true);
            num_bg.SetActive(true);
            num_lbl.text = num;
            kuang.gameObject.SetActive(false);
            vipKuang.gameObject.SetActive(true);

            if (getVip() > 0)
            {
                vipKuang.spriteName = "vip_kuang_rank_" + info.GenRank;
                vipKuang.height = vipKuang.width = 90;
            }
            else
            {
                vipKuang.spriteName = "kuang_rank_" + info.GenRank;
                vipKuang.height = vipKuang.width = 85;
            }
            name_lbl.text = info.GenName + "魂魄";
        }
        else if (so is QiangInfo)//武器碎片
        {
            QiangInfo info = so as QiangInfo;
            EquInfo equ = DBData.Equ_Base_Dics[info.id];
            SetImage(icon_sp, Equ_IconAtlas, equ.EquID, false);
            suipian_sp.SetActive(true);
            num_bg.SetActive(true);
            num_lbl.text = num;
            vipKuang.gameObject.SetActive(false);
            setEquKuangSprite(kuang, equ);
            name_lbl.text = equ.EquName + "碎片";
        }
    }

    //招募动画
    IEnumerator _playZhaoMuAnim()
    {
        // Because of this first yield, addGoodsData runs one frame after PlayZhaoMuAnim returns.
        yield return null;
        addGoodsData();
        yield return null;
        box = mTrans.Find("box").gameObject;
        light_obj = mTrans.Find("box_light").gameObject;
        // Waits for the shake to finish: 3 cycles × 2 tilts × 0.05 s = 0.3 s.
        yield return StartCoroutine(startRotaAnimByCount(box, 0.05f, 3));
        //播放星光动画
        TweenScale.Begin(light_obj, 0.15f, Vector3.one * 3);
        yield return new WaitForSeconds(0.15f);
        TweenPosition.Begin(box, 0.15f, Vector3.up * 200);
        yield return new WaitForSeconds(0.15f);
        TweenScale.Begin(box, 0.15f, Vector3.one * 1.2f);
        TweenScale.Begin(light_obj, 0.15f, Vector3.one * 5);
        // AminTexturePlay calls back into whenOnFrameDoSomeTing, which adds a two-cycle shake, and
        // into aminTexturePlayEnd, which starts popping rewards.
        playAmin(box.transform.Find("box_animTx").gameObject, "zhaomu_anim", true, false, 1);
    }


    //匀速转动（转动默认顺15度&转动默认逆15度）
    IEnumerator startRotaAnimByCount(GameObject obj, float delta_time, int count)
    {
        // Each cycle tilts the object +15° and then −15° about z, each tilt taking delta_time. The
        // final tween back to upright is started without waiting.
        for (int i = 0; i < count; i++)
        {
            startRotaAnim(obj, delta_time, Vector3.forward * 15);
            yield return new WaitForSeconds(delta_time);
            startRotaAnim(obj, delta_time, Vector3.back * 15);
            yield return new WaitForSeconds(delta_time);
        }
        startRotaAnim(obj, delta_time, Vector3.zero);
    }



    //逐个跳出奖励
    IEnumerator playjumpGoodAnim()
    {
        // If a Dizi is reached with no person animation playing, the loop starts one and breaks,
        // leaving jumpGoodIndex on that entry. For rewards [equip, Dizi, goods], the equip pops,
        // the loop stops at index 1, and after the person view closes the restart pops index 1 and
        // then index 2.
        while (jumpGoodIndex < list.Count)
        {
            if (goods_list[jumpGoodIndex] is Dizi)
            {
                string genID = (goods_list[jumpGoodIndex] as Dizi).GenId;
                if (!isPlayPersonAnim)
                {
                    StartCoroutine(playZhaoPersonAnim(genID));
                    break;
                }
                isPlayPersonAnim = false;
            }
            playItemjumpGoodAnim(list[jumpGoodIndex]);
            yield return new WaitForSeconds(0.2f);
            jumpGoodIndex++;
        }
        // After a break the index is still below list.Count, so the buttons stay hidden until
        // every reward has popped; guide steps 4 and 8 are shown at that point.
        if (jumpGoodIndex >= list.Count)
        {
            mTrans.Find("btn_widget").gameObject.SetActive(true);
            int index = XinShouYinDao.Instance.SelectIndex;
            switch (index)
            {
                case 4:
                case 8:
                    {
                        XinShouYinDao.Instance.show(index, 0f, true);
                        break;
                    }
                default:
                    break;
            }
        }
    }

    //播放奖励跳动
    void playItemjumpGoodAnim(GameObject item)
    {
        TweenUtils.startScaleAnim(item, 0.2f, Vector3.zero, Vector3.one, 1.5f, 0.3f);
        // Moves from the box's world position, so the item flies out of the box while it scales
        // from 0 to 1.
        iTween.MoveFrom(item, iTween.Hash("x", box.transform.position.x, "y", box.transform.position.y, "time", 0.2f));
    }

    IEnumerator playZhaoPersonAnim(string genid)
    {
        isPlayPersonAnim = true;
        // mCall is set before PlayZhaoMuPersonAnim because the prefab's close button invokes it to
        // restart playjumpGoodAnim.
        TweenZhaoMuPersonAnim TZMPA = NGUITools.AddChild(mTrans.gameObject, Resources.Load<GameObject>("Prefabs/DQ_ZhaoPerson_Anim")).GetComponent<TweenZhaoMuPersonAnim>();
        TZMPA.mCall = () =>
        {
            StartCoroutine(playjumpGoodAnim());
        };
        TZMPA.genId = genid;
        TZMPA.PlayZhaoMuPersonAnim();
        yield return null;
    }

    //开始转动动画（各种参数）
    void startRotaAnim(GameObject obj, float duration, Vector3 to)
    {
        TweenRotation tr = TweenRotation.Begin(obj, duration, Quaternion.Euler(to));
        // Resetting tweenFactor to 0 makes a reused tween component start over.
        tr.tweenFactor = 0;
        tr.PlayForward();
    }


    /// <summary>
    /// Loads every frame under S_Images/skill_anim/Anim_id and plays them at 40 fps. Callbacks are
    /// attached only when empty, so replays keep the ones already set.
    /// </summary>
    void playAmin(GameObject anim_obj, string Anim_id, bool IsNeedNotifyEnd = true, bool IsNeedRote = false, int DoSomeTingFrameCount = 2)
    {
        anim_obj.SetActive(true);

        AminTexturePlay aminP = anim_obj.GetComponent<AminTexturePlay>();
        aminP.Location = anim_obj.transform.localPosition;
        aminP.IsNeedNotifyEnd = IsNeedNotifyEnd;
        aminP.IsNeedRote = IsNeedRote;
        aminP.Texture2Ds = Resources.LoadAll<Texture2D>("S_Images/skill_anim/" + Anim_id);
        aminP.FramePerSecond = 40;
        aminP.DoSomeTingFrameCount = DoSomeTingFrameCount;
        aminP.IsOnePic = false;

        if (aminP.whenOnFrameDoSomeTing == null)
        {
            aminP.whenOnFrameDoSomeTing = whenOnFrameDoSomeTing;
        }
        if (aminP.aminTexturePlayEnd == null)
        {
            aminP.aminTexturePlayEnd = aminTexturePlayEnd;
        }

        aminP.playAnim();
    }

    void aminTexturePlayEnd()
    {
        StartCoroutine(playjumpGoodAnim());
    }
    void whenOnFrameDoSomeTing()
    {
        StartCoroutine(startRotaAnimByCount(box, 0.05f, 2));
    }
}
