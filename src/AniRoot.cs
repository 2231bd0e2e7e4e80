/*
 * Drives one animation built by AniManager.CreateAniObj. Play gives each bone that has a track in
 * the chosen animation its key frames, the shared atlas textures and any replacement texture. It
 * then starts the bone at the data's frame rate scaled by the requested fps. OneNodePlayOver
 * counts bones as they finish; when all are done it restarts them, or on the last loop calls
 * endFunc. With a target position, Update moves the root linearly and MoveEnd finishes it instead.
 * OnDestroy gives back the file's reference in AniManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
 
public class AniRoot : BaseMonoBehaviour { 

	//成员变量和静态成员变量  独立性和共享性
	//成员变量的作用域里面定义的函数可以使用其变量和静态变量
	//静态成员变量 ， 相当于成员变量的升级版（相当于一个大型仓库，多个成员的共享仓库）
	//最大优点是 返回仓库的钥匙给柜台，拿出所需的物品，不需要自己打开仓库进去拿，也不需要和仓库绑定。打开仓库要去取钥匙
	public string jsonFileName;

	public JsonProjData jsonMeta;
	
	public VoidFuncGameObject endFunc;
		
	public VoidFunc hurtFunc;
	
	public Dictionary<string, GameObject> aniNodeDic = new Dictionary<string, GameObject>();

	public int nodeNum;
	private int noEndNodeNum;
	public int loopTimes = 1;

	public Vector3 posTo;
	private Vector3 posFrom;
	public float moveTime;
	private bool onMove;
	private bool withMove;
	private float timerA;

	public bool isEffect = false;

	public int totalFrames;

	public string curAniName;

	public Dictionary<string, string> rDic;

	private List<AniBone> baS = new List<AniBone>();

	private float m_fps = 60f;

	public int hurtIndex = 0;
	public int curRootIndex = 0;

	/// <summary>
	/// Converts a frame count to seconds at the rate set by the last Play. For example, 15 frames
	/// at 30 fps is 0.5 s.
	/// </summary>
	public float GetSomeFrameTime( int frameCount )
	{
		return frameCount / m_fps;
	}

	public void Play(string aN) {
		
		// An x of 10000 or more means no movement, so this plays in place once at 60 fps.
		Play(aN,new Vector3(100000,0,0));
	}
	
	public void Play(string aN, Vector3 posTo, float fps = 60f, float moveTime = 0f, int loopTimes = 1, Dictionary<string,string> replaceDic = null) {
		MovData movData = jsonMeta.aniDic[aN];
		withMove = false;
		totalFrames = movData.dr;

		// The data's rate is scaled by fps/60, so an animation authored at 30 fps and played with
		// fps 120 runs at 60.
		float fpsScale = fps/60f;
		float jsonfps = movData.fps*fpsScale;
		m_fps = jsonfps;
		if(posTo.x < 10000){
			// With movement, the loop count is how many whole plays fit in moveTime and moveTime
			// is cut to that, so arrival matches the end of a play; e.g. 20 frames at 40 fps and
			// moveTime 1.2 gives 2 loops and 1.0 seconds. A moveTime shorter than one play still
			// gives 1 loop, and the move then lasts that play.
			this.loopTimes = Mathf.Max(1, (int)(moveTime/(movData.dr/jsonfps)));
			moveTime = this.loopTimes * movData.dr/jsonfps;
			
			onMove = true;
			
			MoveTo(posTo,moveTime);
		}else{
			this.loopTimes = loopTimes;
			onMove = false;
		}
		
		baS.Clear();

		foreach(KeyValuePair<string, GameObject> aniNodePair in aniNodeDic){
			
			string moName = aniNodePair.Key;
			GameObject aniObj = aniNodePair.Value;
			AniBone aniBoneScrip = aniObj.GetComponent<AniBone>();

			// Only bones with a track are counted in noEndNodeNum and added to baS, which is the
			// set restarted on later loops.
			if(movData.movBoneDataDic.ContainsKey(moName)){
				noEndNodeNum++;
				
				baS.Add(aniBoneScrip);
				
				aniBoneScrip.frameMetaS = movData.movBoneDataDic[moName].frameDataS;
				aniBoneScrip.texS = jsonMeta.pngS;
				aniBoneScrip.ar = this;

				if(replaceDic!=null){
					if(replaceDic.ContainsKey(moName)){

						string rN = replaceDic[moName];

						// Replacement textures are cached by name on the shared jsonMeta. Other
						// roots of the same file reuse them until MM or ReleaseAllMM clears rTexS.
						if(!jsonMeta.rTexS.ContainsKey(rN)){
							
							string filePath = "S_BoneAnis/" + jsonFileName.Split('.')[0] + "/replace/" + rN.Split('.')[0] ;
							jsonMeta.rTexS.Add(rN,Resources.Load<Texture2D>(filePath));
						}
						
						aniBoneScrip.rTex = jsonMeta.rTexS[rN];
					}else{
						aniBoneScrip.rTex = null;
					}
				}else{
					aniBoneScrip.rTex = null;
				}
				
				aniBoneScrip.Play(jsonfps);
			}else{
				// Bones without a track in this animation get no frames and an empty skin texture,
				// so they show nothing.
				aniBoneScrip.frameMetaS = null;
				aniBoneScrip.texS = null;
				aniBoneScrip.rTex = null;
				aniBoneScrip.ar = this;
				
				aniBoneScrip.skinObj.GetComponent<UITexture>().mainTexture = null;
			}
		}
	}

	public void Play(float fps = 60f, bool IsFight = true) {

		// Only roots made by the name-based CreateAniObj have isEffect set. They replay curAniName
		// with the posTo and rDic set there.
		if( !isEffect )
		{
			return;
		}
		
		MovData movData = jsonMeta.aniDic[curAniName];
		withMove = false;
		
		float fpsScale = 1f;
		if( IsFight )
		{
			// In a fight the rate follows FightBehaviour.FPS; otherwise it follows the fps
			// argument.
			fpsScale = FightBehaviour.FPS/60f;
		}
		else
		{
			fpsScale = fps/60f;
		}
		
		float jsonfps = movData.fps*fpsScale;
		m_fps = jsonfps;
		
		if(posTo.x < 10000){
			onMove = true;
			loopTimes = 1;
			// A moving effect plays once, and its travel lasts exactly one play, dr / jsonfps
			// seconds.
			moveTime = movData.dr/jsonfps;
			
			// Sets the root's z rotation so its up axis points to the target.
			float tan = -Mathf.Atan2( (posTo.x-this.transform.position.x),
			                        (posTo.y-this.transform.position.y) );
			// With the target straight to the right, Atan2 gives pi/2 and tan is -pi/2. So ang is
			// -90, and the up axis turns to point right.
			float ang = tan*180/Mathf.PI;
			this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x,this.transform.localEulerAngles.y,ang);
			
			MoveTo(posTo,moveTime);
		}else{
			onMove = false;
		}
		
		baS.Clear();
		foreach(KeyValuePair<string, GameObject> aniNodePair in aniNodeDic){
			
			string moName = aniNodePair.Key;
			GameObject aniObj = aniNodePair.Value;
			AniBone aniBoneScrip = aniObj.GetComponent<AniBone>();
			
			if(movData.movBoneDataDic.ContainsKey(moName)){
				noEndNodeNum++;
				
				baS.Add(aniBoneScrip);
				
				aniBoneScrip.frameMetaS = movData.movBoneDataDic[moName].frameDataS;
				aniBoneScrip.texS = jsonMeta.pngS;
				aniBoneScrip.ar = this;
				
				if(rDic!=null){
					if(rDic.ContainsKey(moName)){
						
						string rN = rDic[moName];
						
						if(!jsonMeta.rTexS.ContainsKey(rN)){
							
							// This overload uses the bare rDic value as the Resources path, unlike
							// the folder-based path in the other Play.
							jsonMeta.rTexS.Add(rN,Resources.Load<Texture2D>(rN));
						}
						
						aniBoneScrip.rTex = jsonMeta.rTexS[rN];
					}else{
						aniBoneScrip.rTex = null;
					}
				}else{
					aniBoneScrip.rTex = null;
				}
				
				aniBoneScrip.Play(jsonfps);
			}else{
				aniBoneScrip.frameMetaS = null;
				aniBoneScrip.texS = null;
				aniBoneScrip.rTex = null;
				aniBoneScrip.ar = this;
				
				aniBoneScrip.skinObj.GetComponent<UITexture>().mainTexture = null;
			}
		}
	}
	
	public void OneNodePlayOver(){
		noEndNodeNum--;
		// When every tracked bone has finished one play, a loop is used up. A loopTimes that
		// starts at 0 goes negative and never hits 0, so the animation repeats without end.
		if(noEndNodeNum == 0){
			
			loopTimes --;
			
			if(loopTimes == 0){
				// A moving root finishes through MoveEnd when its travel completes, not here.
				if(!withMove){
					
					if(endFunc!=null){
						endFunc(this.gameObject);//动画播放结束
					}
					
					if(isEffect){

						this.gameObject.SetActive(false);
						
						GameObject.Destroy(this.gameObject,0.5f);//加了这个才会真正释放内存

					}
				}
			}else{
				// Each restarted bone is counted again so that the end of the next play is also
				// detected.
				foreach(AniBone aniB in baS){
					aniB.PlayAgain();
					noEndNodeNum++;
				}
			}
		}
	}

	
	private void MoveTo(Vector3 posTo, float moveTime){
		this.posTo = posTo;
		this.moveTime = moveTime;
		// The start is taken in world space, and Update interpolates between world positions.
		posFrom = new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z);
		withMove = true;
		onMove = true;
	}
	
	private void MoveEnd(){

		
		if(endFunc!=null){
			endFunc(this.gameObject);
		}

		// Effects are hidden at once and destroyed half a second later, and OnDestroy then gives
		// back the reference.
		if(isEffect){
			this.gameObject.SetActive(false);
			
			GameObject.Destroy(this.gameObject,0.5f);
		}
	}
	
	//不向下包含   删除一个组件
	void OnDestroy() {
		// Each root holds the one reference taken for it in CreateAniObj, so destroying the root
		// is what lets AniManager release the atlas.
		AniManager.DecreaseRC(jsonFileName);
	}

	public delegate void VoidFunc(int hurtIndex, float last_time, int curRootIndex);
	public delegate void VoidFuncGameObject(GameObject go);

	

	private void Update() {
		
		if(onMove){
			timerA += Time.deltaTime;
			
			if(timerA < moveTime){
				// The move is linear: after 0.25 s of a 1 s move, the root is a quarter of the way
				// from posFrom to posTo.
				float tPercent = timerA/moveTime;
				
				this.transform.position = posFrom*(1-tPercent)+posTo*(tPercent);
			}else{
				// Once timerA passes moveTime, the root snaps exactly to posTo and the timer
				// resets for a later move.
				timerA = 0;
				this.transform.position = new Vector3(posTo.x,posTo.y,posTo.z);
				onMove = false;
				
				MoveEnd();
			}
		}
	}
} 
