using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a three-card flip pick. While waiting, the cards pulse one after another. The first click
/// flips the chosen card at once and the other two after one flip duration. After half the flip
/// time, the kuang frame moves onto the chosen card, selectCall is raised, and the entries from
/// SetGoodsIConName fill the chosen card first and the other two later. Each entry is looked up as
/// a typed record, and its kind decides the atlas, label and frame.
/// </summary>
public class GoodsFanPai : BaseMonoBehaviour
{
	public UIEventListener.VoidDelegate selectCall;
	private Transform goods1;
	private Transform goods2;
	private Transform goods3;
	private Transform kuang;

	private bool isTweenOneOver;
	
	private Transform mTransfrom;
	
	private Transform seleckTf;
	//未被选择的Transform
	private Transform noSelect1;
	private Transform noSelect2;

	private int playID = 1;

	private string[] fpData;

	void Start()
	{
		mTransfrom = transform;
		goods1 = mTransfrom.FindChild("goods1");
		goods2 = mTransfrom.FindChild("goods2");
		goods3 = mTransfrom.FindChild("goods3");
		kuang = mTransfrom.FindChild("kuang");
		GetEventListener(goods1.gameObject).onClick = OnButtonClick;
		GetEventListener(goods2.gameObject).onClick = OnButtonClick;
		GetEventListener(goods3.gameObject).onClick = OnButtonClick;
		StartCoroutine(StatrTween());
	}

	//设置数据
	public void SetGoodsIConName(string goodsInfo)
	{
		fpData = goodsInfo.Split(',');
	}

	private IEnumerator StatrTween()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if(isTweenOneOver)
				break;
			// Cycles 1→2→3→1, each step stopping one card's pulse and starting the next. Since
			// playID starts at 1, goods2 pulses first.
			playID++;
			if (playID>3)
				playID = 1;
			switch(playID)
			{
			case 1:
				SetTween(goods1.GetComponent<TweenScale>(),true);
				SetTween(goods3.GetComponent<TweenScale>(),false);
				break;
			case 2:
				SetTween(goods1.GetComponent<TweenScale>(),false);
				SetTween(goods2.GetComponent<TweenScale>(),true);
				break;
			case 3:
				SetTween(goods2.GetComponent<TweenScale>(),false);
				SetTween(goods3.GetComponent<TweenScale>(),true);
				break;
			}
		}
	}
	
	private void SetTween(UITweener tw,bool isEnabled)
	{
		// Zeroing the factor and scale makes a stopped card snap back to normal size and a started
		// one pulse from the beginning.
		tw.tweenFactor = 0;
		tw.enabled = isEnabled;
		tw.transform.localScale = new Vector3(1,1,1);
	}

	//开始旋转动画
	private void StartRot(Transform tf,float delay)
	{
		TweenRotation tR = tf.GetComponent<TweenRotation> ();
		tR.enabled = true;
		tR.delay = delay;
		tf.GetComponent<TweenScale> ().enabled = false;
		tf.localScale = new Vector3 (1, 1, 1);
		// Only delayed cards are recorded, filling noSelect1 then noSelect2 in goods order;
		// showGoods gives them entries 1 and 2.
		if (delay > 0) 
		{
			if(noSelect1 == null)
			{
				noSelect1 = tf;
			}else if(noSelect2 == null)
			{
				noSelect2 = tf;
			}
		}
	}

	//显示牌
	IEnumerator showGoods(float time)
	{
		//显示框
		kuang.gameObject.SetActive(true);
		kuang.parent = seleckTf;
		kuang.localPosition = Vector3.zero;
		// time is half the flip duration, so with a 0.4s flip the chosen card is filled at 0.2s
		// and the others at 0.6s. That is midway through their flips, which start at 0.4s.
		yield return new WaitForSeconds(time);
		if(selectCall!=null)
			selectCall(seleckTf.gameObject);
		if (fpData.Length > 0) 
		{
			setGoodsData(seleckTf,0,true);
			yield return new WaitForSeconds(time*2);
			setGoodsData(noSelect1,1,false);
			setGoodsData(noSelect2,2,false);
		} else
		{
			seleckTf.GetChild(0).GetComponent<UISprite>().spriteName = "debugICon";
				yield return new WaitForSeconds(time*2);
			noSelect1.GetChild(0).GetComponent<UISprite>().spriteName = "debugICon";
			noSelect2.GetChild(0).GetComponent<UISprite>().spriteName = "debugICon";
		}
	}

	//设置数据
	private void setGoodsData(Transform tf,int index,bool isSave)
	{
		UISprite _us = tf.GetChild(0).GetComponent<UISprite>();
		object _comm = null;

		// Each entry is a '*'-joined pair passed to Utils.GetOrAddCommonInfo; the second part is
		// also shown as the count, and isSave is true only for the chosen card.
		string[] infoArray = fpData[index].Split('*');
		
		_comm = Utils.GetOrAddCommonInfo(infoArray[0], infoArray[1], isSave, null, null);

		UILabel lable = _us.transform.Find("Label").GetComponent<UILabel>();
		lable.gameObject.SetActive(true);
		//设置翻转角度
		lable.gameObject.transform.localEulerAngles = new Vector3(0,180,0);
		// The card's collider is switched off so it takes no more NGUI clicks.
		NGUITools.FindInParents<BoxCollider>(lable.gameObject).enabled = false;
		
		GameObject suiPian = tf.Find("suipian").gameObject;
		UISprite vip_kuang = tf.Find("vip_kuang").GetComponent<UISprite>();
		UISprite good_kang = tf.Find("good_kuang").GetComponent<UISprite>();
		UILabel num_lab = tf.Find("num_bg/num_lbl").GetComponent<UILabel>();
		//数量
		num_lab.text = infoArray[1];
		num_lab.transform.parent.gameObject.SetActive(true);
		if (_comm is GoodsInfo)
		{
			GoodsInfo goodsInfo = _comm as GoodsInfo;
			SetImage (_us, Good_IconAtlas, goodsInfo.ImageID);
			lable.text = goodsInfo.name;
			setEquKuangSprite(good_kang,_comm);
		}
		else if (_comm is EquInfo)
		{
			EquInfo equInfo = _comm as EquInfo;
			SetImage (_us, Equ_IconAtlas, equInfo.EquID);
			lable.text = equInfo.EquName;
			setEquKuangSprite(good_kang,_comm);
		}
		else if (_comm is SkillInfo)
		{
			SkillInfo spInfo = _comm as SkillInfo;
			SetImage (_us, Skill_IconAtlas, spInfo.SkillID);
			lable.text = spInfo.SkillName;
			setEquKuangSprite(good_kang,spInfo);
		}
		else if (_comm is Dizi)
		{
			Dizi diziInfo = _comm as Dizi;
			SetImage (_us, Gen_IconAtlas, diziInfo.ImageID);
			lable.text = diziInfo.GenName;
			vip_kuang.gameObject.SetActive(true);
			// Dizi and HunPoInfo use the rank frame, prefixed vip_ when getVip() is above 0; other
			// kinds set good_kuang through setEquKuangSprite.
			if(getVip()>0)
				vip_kuang.spriteName = "vip_kuang_rank_" + diziInfo.GenRank;
			else
				vip_kuang.spriteName = "kuang_rank_" + diziInfo.GenRank;
		}
		else if(_comm is EquDuanZaoInfo)
		{
			EquDuanZaoInfo equInfo = _comm as EquDuanZaoInfo;
			string path = DBData.Equ_Base_Dics[equInfo.resultEquId].GEquLevel;
			lable.text = equInfo.name;
			setEquKuangSprite(good_kang,DBData.Equ_Base_Dics[equInfo.resultEquId]);
			SetImage (_us, Resources.Load<UIAtlas>("S_Atlases/Atlas_DuanZao/Atlas_Duanzao"), path);
		}
		else if (_comm is HunPoInfo)
		{
			HunPoInfo hunpo = _comm as HunPoInfo;
			Dizi diziInfo = DBData.Dizi_Base_Dics[hunpo.SoulGenID];
			SetImage (_us, Gen_IconAtlas, diziInfo.ImageID);
			lable.text = diziInfo.GenName;
			suiPian.SetActive(true);
			vip_kuang.gameObject.SetActive(true);
			if(getVip()>0)
				vip_kuang.spriteName = "vip_kuang_rank_" + diziInfo.GenRank;
			else
				vip_kuang.spriteName = "kuang_rank_" + diziInfo.GenRank;
		}
		else if(_comm is QiangInfo)
		{
			QiangInfo qInfo = _comm as QiangInfo;
			// Type 0 reads id as a skill and any other type as equipment; the skill label always
			// appends qInfo.index, the equipment label only when it is not empty.
			if(qInfo.type == 0)
			{
				SkillInfo skillInfo = DBData.Skill_Base_Dics[qInfo.id];
				lable.text = skillInfo.SkillName + "碎片" + qInfo.index;
				SetImage (_us, Skill_IconAtlas, skillInfo.SkillID);
				suiPian.SetActive(true);
				setEquKuangSprite(good_kang,skillInfo);
			}else
			{
				EquInfo equInfo = DBData.Equ_Base_Dics[qInfo.id];
				SetImage (_us, Equ_IconAtlas, equInfo.EquID);
				if(qInfo.index != string.Empty)
					lable.text = equInfo.EquName + "碎片" + qInfo.index;
				else
					lable.text = equInfo.EquName + "碎片";
				suiPian.SetActive(true);
				setEquKuangSprite(good_kang,equInfo);
			}
		}
	}

	private static Dictionary<string,int> ua;
	
	//开始
	private void OnButtonClick(GameObject go)
	{
		// Only the first click counts; it stops the pulse loop before starting the flips.
		if (isTweenOneOver)
			return;
		isTweenOneOver = true;
		StopAllCoroutines();
		seleckTf = go.transform;
		// The clicked card's rotation duration becomes the delay for the two unchosen cards.
		float tweenTime = go.GetComponent<TweenRotation>().duration;
		switch(go.name)
		{
		case "goods1":
			StartRot(goods1,0);
			StartRot(goods2,tweenTime);
			StartRot(goods3,tweenTime);
			break;
		case "goods2":
			StartRot(goods1,tweenTime);
			StartRot(goods2,0);
			StartRot(goods3,tweenTime);
			break;
		case "goods3":
			StartRot(goods1,tweenTime);
			StartRot(goods2,tweenTime);
			StartRot(goods3,0);
			break;
		}
		// For example, goods3 gives playID 3.
		playID = Utils.str2Int(go.name[go.name.Length-1]+"");
		StartCoroutine(showGoods(tweenTime*0.5f));
	}
}
