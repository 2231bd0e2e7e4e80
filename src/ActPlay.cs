/*
 * Plays one bone track of keyframes on its GameObject while state is 1. Play captures the
 * transform's current scale, rotation and UIWidget. Each Update advances timerA, finds the pair of
 * keys around it, and applies either a held pose through SetWithMeta or a blend through
 * SetWithTwoMeta. Key positions are applied as offsets relative to lastPos, so a straight move
 * toward posTo can run alongside. After the last loop, state returns to 0 and the owning Action is
 * told through OneNodePlayOver.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ActPlay : MonoBehaviour {

	public Action action;
	public float ftmp;
	
	public delegate void AniEnd(GameObject go);
	public delegate void Hurt(int remainIndex);
	
	[HideInInspector]
	public List<ActFrameMeta> frameMetaS;
	public int totalFrames;
	public Hurt hurtFunc;
	
	public int fi_test;
	public int state=0;
	public float fps=60f;
	public float time_scale=1f;
	int curKfs=-1;
	public int loopTimes=1;
	public Vector3 posTo;

	//local private fields
	Vector3 lastPos=Vector3.zero;
	Vector3 deltaMovePos;
	bool needMove=false;
	float timerB=0f;
	float moveTime=0f;
	bool isPause;
	float timerA=0f;
	int frameIndex;
	int totalKeyFrames;
	int nextKfs;
	public float fpsUpdate;
	ActFrameMeta curMeta;
	ActFrameMeta nextMeta;
	UIWidget uw;
	//local private fields for Update Function
	float sx0;
	float sy0;
	float rx0;
	float ry0;
	float rz0;
	float rx1;
	float ry1;
	public float rate;
	float nextMetaTime;


	/// <summary>
	/// Only the change since the last applied offset is added, so other movement of the object is
	/// kept. Scale is base times (bone scale + frame scale - 1). A negative x is shown as its
	/// absolute value plus 180° about y, and a negative y as its absolute value plus 180° about x.
	/// The angle in radians is converted to degrees and subtracted, e.g. 0.5236 gives rz0 - 30.
	/// </summary>
	void SetWithMeta(ActFrameMeta meta){
		Vector3 deltaPos=meta.pos;
		deltaPos.z=0f;
		transform.localPosition+=deltaPos-lastPos;

		lastPos=deltaPos;
		if(uw!=null){
			uw.color=meta.color;
		}
		float sx=sx0*(meta.scale1.x+meta.scale2.x-1f);
		float sy=sy0*(meta.scale1.y+meta.scale2.y-1f);
		transform.localScale=new Vector3(Mathf.Abs(sx),Mathf.Abs(sy),1f);
		
		if(sx>=0f&&sy>=0f){
			rx1=rx0;
			ry1=ry0;
		}else if(sx>=0f&&sy<0f){
			rx1=rx0+180f;
			ry1=ry0;
		}else if(sx<0f&&sy>=0f){
			rx1=rx0;
			ry1=ry0+180f;
		}else{
			rx1=rx0+180f;
			ry1=ry0+180f;
		}
		transform.localEulerAngles=new Vector3(rx1,ry1,rz0-meta.rotation*180f/3.1415927f);
	}
	/// <summary>
	/// rate weights the current key: 1 gives its values and 0 gives the next key's. Scale blends
	/// only the frame scales and takes the bone base from the current key.
	/// </summary>
	void SetWithTwoMeta(ActFrameMeta curMeta,ActFrameMeta nextMeta,float rate){
		Vector3 deltaPos=curMeta.pos*rate+nextMeta.pos*(1-rate);
		deltaPos.z=0f;
		transform.localPosition+=deltaPos-lastPos;
		lastPos=deltaPos;
		if(uw!=null){
			uw.color=curMeta.color*rate+nextMeta.color*(1-rate);
		}
		float sx;
		float sy;
		float cur_s1_X=curMeta.scale1.x;
		float cur_s2_X=curMeta.scale2.x;
		float next_s2_X=nextMeta.scale2.x;
		sx=sx0*(cur_s1_X-1f+cur_s2_X*rate+next_s2_X*(1f-rate));
		float cur_s1_y=curMeta.scale1.y;
		float cur_s2_y=curMeta.scale2.y;
		float next_s2_y=nextMeta.scale2.y;
		sy=sy0*(cur_s1_y-1f+cur_s2_y*rate+next_s2_y*(1f-rate));
		transform.localScale=new Vector3(Mathf.Abs(sx),Mathf.Abs(sy),1f);
		
		if(sx>=0f&&sy>=0f){
			rx1=rx0;
			ry1=ry0;
		}else if(sx>=0f&&sy<0f){
			rx1=rx0+180f;
			ry1=ry0;
		}else if(sx<0f&&sy>=0f){
			rx1=rx0;
			ry1=ry0+180f;
		}else{
			rx1=rx0+180f;
			ry1=ry0+180f;
		}

		transform.localEulerAngles=new Vector3(rx1,ry1,rz0-(curMeta.rotation*rate+nextMeta.rotation*(1f-rate))*180f/3.1415927f);
	}
	void Update () {	
		if(state==1){
			if(isPause){
				return;
			}

			timerA+=Time.deltaTime*time_scale;
			timerB+=Time.deltaTime*time_scale;

			// On the step that passes moveTime, only the remaining fraction is applied, so the
			// total move equals deltaMovePos. For example, with moveTime 1 and timerB going from
			// 0.95 to 1.05 on a 0.1 step, 0.05 of the move is added.
			if(needMove){
				if(timerB<=moveTime){
					this.transform.position+=deltaMovePos*Time.deltaTime*time_scale/moveTime;
				}else{
					this.transform.position+=deltaMovePos*(Time.deltaTime*time_scale+moveTime-timerB)/moveTime;
					needMove=false;
				}
			}

			ftmp=timerA*60f;
			// Keys already passed are skipped in one go. Each one with an event calls hurtFunc
			// with the frames left to the end, and nextKfs stops at the last index.
			if(timerA>nextMetaTime){
				for(;nextKfs<totalKeyFrames;){
					if(timerA>frameMetaS[nextKfs].fi/fps){
						if(frameMetaS[nextKfs].evt!=null&&hurtFunc!=null){
							hurtFunc(totalFrames-frameMetaS[nextKfs].fi);
						}
						nextKfs++;
						if(nextKfs==totalKeyFrames){
							nextKfs--;
							break;
						}
					}else{
						break;
					}
				}
				
				nextMetaTime=frameMetaS[nextKfs].fi/fps;
				
				if(timerA<nextMetaTime){
					curKfs=nextKfs-1;
					curMeta=frameMetaS[curKfs];
					nextMeta=frameMetaS[nextKfs];
					float curMetaTime=curMeta.fi/fps;
					// With keys at fi 0 and 10 at 60 fps and timerA 0.05, rate is
					// (0.1667-0.05)/0.1667 = 0.7. A hidden current key zeroes alpha, a hidden next
					// key holds the current pose, and only tweenFrame keys blend.
					rate=(nextMetaTime-timerA)/(nextMetaTime-curMetaTime);
					
					if(curMeta.hide){
						if(uw!=null){
							uw.alpha=0f;
						}
					}else if(nextMeta.hide){
						SetWithMeta(curMeta);
					}else if(curMeta.tweenFrame){
						SetWithTwoMeta(curMeta,nextMeta,rate);
					}else{
						if(uw!=null){
							uw.color=curMeta.color;
						}
						SetWithMeta(curMeta);
					}
				}else if(timerA==nextMetaTime){
					if(frameMetaS[nextKfs].hide){
						if(uw!=null){
							uw.alpha=0f;
						}
					}else{
						if(uw!=null){
							uw.color=frameMetaS[nextKfs].color;
						}
						if(frameMetaS[nextKfs].evt!=null&&hurtFunc!=null){
							hurtFunc(totalFrames-frameMetaS[nextKfs].fi);
						}
						SetWithMeta(frameMetaS[nextKfs]);
					}					

					curKfs=nextKfs;
					curMeta=frameMetaS[curKfs];
					
					if(nextKfs==totalKeyFrames-1){
						loopTimes-=1;
						if(loopTimes==0){
							// An x of 10000 or more in posTo turns off both the move and this
							// final snap.
							if(posTo.x<10000f){
								this.transform.position=posTo;
							}
							state=0;
							action.OneNodePlayOver();
							
							return;
						}else{
							curKfs=-1;
							nextKfs=0;
							nextMeta=frameMetaS[nextKfs];
							nextMetaTime=0f;
							// lastPos keeps the last offset, so the next loop's first frame moves the object back
							// to where the track started.
							// The time past the loop end is carried into the next loop instead of
							// being dropped.
							timerA=timerA-totalFrames/fps;
							state=1;
							return;
						}
					}else{
						nextKfs+=1;
						nextMeta=frameMetaS[nextKfs];
						nextMetaTime=nextMeta.fi/fps;
					}
				}else{
					// Time is past the last key, which the skip loop has already reached and whose
					// event it has fired; the last pose is shown and the loop ends.
					if(frameMetaS[nextKfs].hide){
						if(uw!=null){
							uw.alpha=0f;
						}
					}else{
						if(uw!=null){
							uw.color=frameMetaS[nextKfs].color;
						}
						SetWithMeta(frameMetaS[nextKfs]);
					}

					loopTimes-=1;
					if(loopTimes==0){
						if(posTo.x<10000f){
							this.transform.position=posTo;
						}
						state=0;
						action.OneNodePlayOver();
						return;
					}else{
						curKfs=-1;
						nextKfs=0;
						nextMeta=frameMetaS[nextKfs];
						nextMetaTime=0f;
						timerA=timerA-totalFrames/fps;
						state=1;
						return;
					}
				}
			}else if(timerA==nextMetaTime){
				if(nextMeta.hide){
					if(uw!=null){
						uw.alpha=0f;
					}
				}else{
					if(uw!=null){
						uw.color=nextMeta.color;
					}
					if(nextMeta.evt!=null&&hurtFunc!=null){
						hurtFunc(totalFrames-nextMeta.fi);
					}
					SetWithMeta(nextMeta);
				}

				curKfs=nextKfs;
				curMeta=frameMetaS[curKfs];
				
				if(nextKfs==totalKeyFrames-1){
					loopTimes-=1;
					if(loopTimes==0){
						if(posTo.x<10000f)
							this.transform.position=posTo;
						state=0;
						action.OneNodePlayOver();
						return;
					}else{
						curKfs=-1;
						nextKfs=0;
						nextMeta=frameMetaS[nextKfs];
						nextMetaTime=0f;
						timerA=timerA-totalFrames/fps;
						state=1;
						return;
					}
				}else{
					nextKfs+=1;
					nextMeta=frameMetaS[nextKfs];
					nextMetaTime=nextMeta.fi/fps;
				}
			}else{
				// Time is still between the same two keys, so the stored pair is reused.
				float curMetaTime=curMeta.fi/fps;
				rate=(nextMetaTime-timerA)/(nextMetaTime-curMetaTime);
				if(curMeta.hide){
					if(uw!=null){
						uw.alpha=0f;
					}
				}else if(nextMeta.hide){
					SetWithMeta(curMeta);
				}else if(curMeta.tweenFrame){
					SetWithTwoMeta(curMeta,nextMeta,rate);
				}else{
					if(uw!=null){
						uw.color=curMeta.color;
					}
					SetWithMeta(curMeta);
				}
			}
		}
	}
	public void SetTimeScale(float f){
		this.time_scale=f;
	}
	public void PlayDelay(float delay){
		if(delay<=0f){
			Play();
		}else{
			Invoke("Play",delay);
		}
	} 
	/// <summary>
	/// Starting at nextKfs 0 with nextMetaTime 0 lets the first Update find the key pair. lastPos
	/// takes the first key's offset, which makes the object's current position that key's place. A
	/// second Play captures whatever scale and rotation the transform has at that moment as the new
	/// base.
	/// </summary>
	public void Play(){
		if(!gameObject.activeInHierarchy){
			gameObject.SetActive(true);
		}
		frameIndex=0;
		totalKeyFrames=frameMetaS.Count;
		curKfs=-1;
		nextKfs=0;
		nextMeta=frameMetaS[nextKfs];
		nextMetaTime=0f;
		uw=gameObject.GetComponent<UIWidget>();
		if(uw==null){
			Transform t=transform.Find("0_skin");
			if(t!=null){
				uw=t.GetComponent<UIWidget>();
			}
		}
		lastPos=frameMetaS[0].pos;
		sx0=transform.localScale.x;
		sy0=transform.localScale.y;
		rx0=transform.localEulerAngles.x;
		ry0=transform.localEulerAngles.y;
		rz0=transform.localEulerAngles.z;
		rx1=rx0;
		ry1=ry0;
		// The move lasts the whole playback, e.g. 2 loops of 30 frames at 30 fps take 2 s. A
		// loopTimes of 0 or less never reaches 0 when decremented, so the track repeats until
		// CancelPlay.
		if(posTo.x<10000f&&loopTimes>0){
			needMove=true;
			deltaMovePos=posTo-transform.position;
			deltaMovePos.z=0f;
			timerB=0f;
			moveTime=(loopTimes)*totalFrames/fps;
		}
		isPause=false;
		timerA=0f;
		state=1;
	}
	public void CancelPlay(){
		// Setting loopTimes to 1 makes the current pass the last one.
		if(loopTimes!=1 && state==1){
			loopTimes=1;
		}
	}
	public void PausePlay(){
		isPause=true;
	}
	public void ResumePlay(){
		isPause=false;
	}
}
