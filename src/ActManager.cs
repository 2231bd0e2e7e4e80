/*
 * Parses skeletal animation JSON from Resources into metadata that jsonMetaDic caches by file
 * name. The base scale and rotation of each bone come from the first armature and are folded into
 * every keyframe of that bone's tracks. Action calls LoadJsonMeta and then reads the cache.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ActManager : MonoBehaviour {

	public static Dictionary<string,JsonMetaAct> jsonMetaDic=new Dictionary<string, JsonMetaAct>();

	void Awake () {
		
	}
	
	/// <summary>
	/// The entry is registered before parsing, so repeat calls for the same name return at once.
	/// </summary>
	public static void LoadJsonMeta(string jN){
		if(jsonMetaDic.ContainsKey(jN)){
			return;
		}
		JsonMetaAct jma=new JsonMetaAct();
		jsonMetaDic.Add(jN,jma);
		//load json file
		string resPath="S_Acts/";
		string jsonString = Resources.Load<TextAsset>(resPath+jN).text;
		JsonData rootJD= JsonMapper.ToObject(jsonString);
		
		//search in armature_data.bone_data
		JsonData armJD=rootJD["armature_data"];
		JsonData boneS=armJD[0]["bone_data"];
		Dictionary<string,ActBoneInfo> abiDic=new Dictionary<string, ActBoneInfo>();
		for (int i=0;i<boneS.Count;i++){
			JsonData bone=boneS[i];
			string boneName=(string)bone["name"];
			ActBoneInfo abi=new ActBoneInfo();
			float cx=(float)((double)bone["cX"]);
			float cy=(float)((double)bone["cY"]);
			abi.scale1=new Vector2(cx,cy);
			cx=(float)((double)bone["kX"]);
			abi.rotation1=cx;
			abiDic.Add(boneName,abi);
		}

		//search in animation_data
		JsonData aniJD=(rootJD["animation_data"])[0];
		JsonData movJD=aniJD["mov_data"];
		Dictionary<string,ActMeta> actDic=jma.actDic;
		for (int i=0;i<movJD.Count;i++){
			JsonData mov=movJD[i];
			ActMeta action=new ActMeta();
			string movName=(string)mov["name"];
			actDic.Add(movName,action);
			// sc is a speed factor that becomes frames per second, e.g. sc 0.5 gives 30 fps.
			action.dr=(int)mov["dr"]-1;
			float sc=(float)((double)mov["sc"])*60f;
			action.fps=sc;
			JsonData mbdJD=mov["mov_bone_data"];
			for (int j=0;j<mbdJD.Count;j++){
				JsonData mbd=mbdJD[j];
				string mbdName=(string)mbd["name"];
				JsonData fdJD=mbd["frame_data"];
				bool onlyHideNode=true;
				List<ActFrameMeta> kfs=new List<ActFrameMeta>();
				for(int k=0;k<fdJD.Count;k++){
					JsonData fd=fdJD[k];
					ActFrameMeta afm=new ActFrameMeta();
					int dI=(int)fd["dI"];
					// A negative display index hides the bone at this key; a track whose every key
					// is hidden is not stored.
					if(dI<0){
						afm.hide=true;
					}else{
						afm.hide=false;
						onlyHideNode=false;
					}
					afm.fi=(int)fd["fi"];
					// The event text is kept only on visible keys, and the check searches the
					// key's serialized JSON for the substring.
					if(fd.ToJson().Contains("evt")&&dI>=0){
						afm.evt=(string)fd["evt"]; //hurt here
					}
					float x=(float)((double)fd["x"]);
					float y=(float)((double)fd["y"]);
					float z=(int)fd["z"];
					afm.pos=new Vector3(x,y,z);
					x=(float)((double)fd["cX"]);
					y=(float)((double)fd["cY"]);
					afm.scale2=new Vector2(x,y);
					// This throws if the track names a bone absent from bone_data; the stored
					// angle is the frame's angle plus the bone's base angle.
					afm.scale1=abiDic[mbdName].scale1;
					x=(float)((double)fd["kX"]);
					afm.rotation=x+abiDic[mbdName].rotation1;
					afm.tweenFrame=(bool)fd["tweenFrame"];
					if(fd.ToJson().Contains("color")){
						JsonData color=fd["color"];
						x=(int)color["r"]/255f;
						y=(int)color["g"]/255f;
						z=(int)color["b"]/255f;
						float a=(int)color["a"]/255f;
						afm.color=new Color(x,y,z,a);
					}else{
						afm.color=new Color(1,1,1,1);
					}
					// If the first key is later than 0, a copy at frame 0 with no tween or event
					// is put in front, so the first pose holds from the start: keys at 5 and 12
					// become 0, 5 and 12.
					if(k==0){
						if(afm.fi!=0){
							ActFrameMeta afmNew=new ActFrameMeta(afm);
							afmNew.fi=0;
							afmNew.tweenFrame=false;
							afmNew.evt=null;
							kfs.Add(afmNew);
						}
					}
					
					kfs.Add(afm);
				}
				if(!onlyHideNode){
					action.frameMetaDic.Add(mbdName,kfs);
				}
			}
		}
		
	}
}
