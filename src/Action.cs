/*
 * Binds one named act to one or more GameObjects and controls them as a group. A constructor
 * resolves the act through ActData to a JSON file and a movement, loads it through ActManager, and
 * gives each matched object an ActPlay holding that node's keyframes. The group methods forward to
 * every ActPlay, and OneNodePlayOver counts finished nodes down to the end callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class Action {
	
	Dictionary<string,GameObject> objDic;
	List<ActPlay> apS=new List<ActPlay>();
	Vector3 posTo;
	ActPlay.AniEnd endFunc;
	int nodeNumInPlay;
	GameObject actObj=null;
	public Action(GameObject obj, string actName, Vector3 posTo, ReplaceActData rep=null, ActPlay.AniEnd endFunc=null, ActPlay.Hurt hurtFunc=null, float fps=60f, int loopTimes=1) {
		
		if (!ActData.isInit) {
			ActData.Init();
		}

		string fileName=ActData.actInfoDic[actName].jsonFileName;
		string actNameInJson=ActData.actInfoDic[actName].actNameInJson;
		actObj=obj;
		
		ActManager.LoadJsonMeta(fileName);
		ActMeta actMeta=ActManager.jsonMetaDic[fileName].actDic[actNameInJson];
		float actFps=actMeta.fps;
		
		// The loop breaks after one pass, so only the first track the dictionary enumerates is
		// bound to obj.
		foreach(KeyValuePair<string,List<ActFrameMeta>> kvp2 in actMeta.frameMetaDic) {
			string nodeName=kvp2.Key;
			ActPlay ap=obj.GetComponent<ActPlay>();
			if(ap==null){
				ap=obj.AddComponent<ActPlay>();
			}
			apS.Add(ap);
			ap.frameMetaS=kvp2.Value;
			// totalFrames is the last key's frame number, which replacement never changes.
			ap.totalFrames=kvp2.Value[ap.frameMetaS.Count-1].fi;
			// Replacements go into a shallow copy of the list, so the cached track stays
			// unchanged. A key whose fi matches a rep entry is cloned with its position set from
			// the Vector2, so its z becomes 0.
			if(rep!=null){
				ap.frameMetaS=new List<ActFrameMeta>();
				foreach(ActFrameMeta afm in kvp2.Value){
					ap.frameMetaS.Add(afm);
				}
				foreach(KeyValuePair<int, Vector2> kvp1 in rep.repDic) {
					for(int i=0;i<ap.frameMetaS.Count;i++){
						ActFrameMeta afm=ap.frameMetaS[i];
						if(afm.fi==kvp1.Key){
							ActFrameMeta afmNew=new ActFrameMeta(afm);
							afmNew.pos=new Vector2(kvp1.Value.x,kvp1.Value.y);
							ap.frameMetaS[i]=afmNew;
							Debug.Log(actMeta.frameMetaDic[nodeName][i].pos);
							Debug.Log(ap.frameMetaS[i].pos);
						}
					}
				}
			}
			ap.hurtFunc=hurtFunc;
			ap.loopTimes=loopTimes;
			ap.fps=actFps;
			// Speed is relative to 60, so fps 120 gives time_scale 2.
			ap.time_scale=fps/60f;
			ap.posTo=posTo;
			ap.action=this;
			// Counts the nodes that must finish before endFunc runs.
			nodeNumInPlay++;
			break;
		}

		this.endFunc=endFunc;
	}
			
	/// <summary>
	/// Objects whose names have no track in the act are skipped. actObj stays null here, so endFunc
	/// receives null.
	/// </summary>
	public Action(Dictionary<string,GameObject> objDic, string actName, Vector3 posTo, Dictionary<string,ReplaceActData> rep=null, ActPlay.AniEnd endFunc=null, ActPlay.Hurt hurtFunc=null, float fps=60f, int loopTimes=1) {
		
		if (!ActData.isInit) {
			ActData.Init();
		}
		
		string fileName=ActData.actInfoDic[actName].jsonFileName;
		string actNameInJson=ActData.actInfoDic[actName].actNameInJson;

		ActManager.LoadJsonMeta(fileName);
		ActMeta actMeta=ActManager.jsonMetaDic[fileName].actDic[actNameInJson];
		float actFps=actMeta.fps;

		foreach(KeyValuePair<string,GameObject> kvp2 in objDic) {
			if(actMeta.frameMetaDic.ContainsKey(kvp2.Key)){
				string nodeName=kvp2.Key;
				GameObject obj=kvp2.Value;

				ActPlay ap=obj.GetComponent<ActPlay>();
				if(ap==null){
					ap=obj.AddComponent<ActPlay>();
				}
				apS.Add(ap);
				ap.frameMetaS=actMeta.frameMetaDic[nodeName];
				ap.totalFrames=actMeta.frameMetaDic[nodeName][ap.frameMetaS.Count-1].fi;
				if(rep!=null && rep.ContainsKey(nodeName)){
					ap.frameMetaS=new List<ActFrameMeta>();
					foreach(ActFrameMeta afm in actMeta.frameMetaDic[nodeName]){
						ap.frameMetaS.Add(afm);
					}
					foreach(KeyValuePair<int, Vector2> kvp1 in rep[nodeName].repDic) {
						for(int i=0;i<ap.frameMetaS.Count;i++){
							ActFrameMeta afm=ap.frameMetaS[i];
							if(afm.fi==kvp1.Key){
								ActFrameMeta afmNew=new ActFrameMeta(afm);
								afmNew.pos=new Vector2(kvp1.Value.x,kvp1.Value.y);
								ap.frameMetaS[i]=afmNew;
							}
						}
					}
				}
				ap.hurtFunc=hurtFunc;
				ap.loopTimes=loopTimes;
				ap.fps=actFps;
				ap.time_scale=fps/60f;
				ap.posTo=posTo;
				ap.action=this;
				nodeNumInPlay++;
			}
		}
		
		this.endFunc=endFunc;
	}
	
	public void Play(){
		foreach(ActPlay ap in apS){
			if(!ap.gameObject.activeInHierarchy){
				ap.gameObject.SetActive(true);
			}
			ap.Play();
		}
	}
	public void PlayDelay(float delay=0f){
		foreach(ActPlay ap in apS){
			ap.PlayDelay(delay);
		}
	}
	public void SetFps(float f){
		foreach(ActPlay ap in apS){
			ap.SetTimeScale(f/60f);
		}
	}
	public void CancelPlay(){
		foreach(ActPlay ap in apS){
			ap.CancelPlay();
		}
	}
	public void PausePlay(){
		foreach(ActPlay ap in apS){
			ap.PausePlay();
		}
	}
	public void ResumePlay(){
		foreach(ActPlay ap in apS){
			ap.ResumePlay();		
		}
	}
	/// <summary>
	/// Each ActPlay calls this when its last loop ends. If no node was bound, the count stays at 0
	/// and endFunc is never called.
	/// </summary>
	public void OneNodePlayOver(){
		nodeNumInPlay--;
		if(nodeNumInPlay==0){
			if(endFunc!=null){
				endFunc(actObj);
			}
			LogUtils.Log("Play Over",LogType.Log);
		}
	}
}
