/*
 * Builds and caches skeletal animations drawn with NGUI textures. LoadJsonMeta parses an animation
 * JSON file and its atlas XML files from Resources into a JsonProjData, which is held in the
 * static jsonDataDic under the JSON file name. Each CreateAniObj call makes sure that entry is
 * loaded and raises its reference count. It then instantiates a root prefab with one bone object
 * and one skin child per bone, and nests the bones by their parent names. The AniRoot on the root
 * calls DecreaseRC when destroyed. When a count reaches zero, MM drops the atlas textures of
 * unused, non-looping entries but keeps the parsed data, so a later LoadJsonMeta reloads only the
 * textures.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class AniManager : MonoBehaviour {

	/// <summary>
	/// Holds the parsed data for each JSON file name and is shared by every AniRoot created from
	/// that file. This class never removes entries; it only drops and reloads their textures.
	/// </summary>
	public static Dictionary<string,JsonProjData> jsonDataDic = new Dictionary<string,JsonProjData>();

	private float mmTime = 3f;
	
	//节省内存和CPU的办法：
	//1、多个相同骨胳动画共用，每个骨胳大约几十几百个节点，很费CPU。
	//2、一个动画一个节点，每个动画一个图集，节省CPU但是费内存
	private static GameObject aniBonePrefab;
	/// <summary>
	/// These prefabs are loaded from Resources the first time either CreateAniObj overload needs
	/// them. They are then kept in static fields for later calls.
	/// </summary>
	private static GameObject aniRootPrefab;
	private static GameObject aniSkinPrefab;
	private const float MAX_CACHEMemory = 15f;
	private static float timeForPngInRAM = 5f; //就近释放内存时间

	/// <summary>
	/// Overwritten by each call of the name-based CreateAniObj with the chosen animation's
	/// firstEvtIndex, so it holds the value from the most recent such call.
	/// </summary>
	public static int hurtfirstIndex = Int32.MaxValue;   //到达伤害出的帧数

	void Awake () {

	}

	private static List<JsonProjData> jsonProj_list = new List<JsonProjData>();
	private static float sum_Memory = 0f;

	//--------创建动画接口------------根据动画名  （此处读表里的 某个动画的动画名以及json文件名，再去加载那个json文件）所以必须加载两个json文件
	//----------------创建动画方法（方法体里包括初始化方法）-------外部和内部交互
	//---------------根据骨胳动画名创建一个动画对象，返回这个动画对象
	// "steamPipeDown_1_1"  表名(字符串) -> json文件名
	public static GameObject CreateAniObj(string aniName, GameObject parent, Vector3 aniPos, Vector3 aniPosTo, Vector3 aniScale,
	                                    AniRoot.VoidFuncGameObject endFunc=null, AniRoot.VoidFunc hurtFunc=null, int baseDepth = 40, 
	                                    float tweenTime = 0.2f, bool loop = false, Dictionary<string,string> replaceDic=null)	{

		if ( !AniData.isInit ) {
			AniData.Init();
		}

		// The table maps the caller's animation name to the JSON file that holds it and to the
		// animation's name inside that file.
		string jsonFileName = AniData.aniInfoDic[aniName].jsonFileName;

		string aniNameInJson = AniData.aniInfoDic[aniName].aniNameInJson;

		// LoadJsonMeta must run before IncreaseRC and the jsonDataDic lookup, because it creates
		// the entry that both of them index.
		LoadJsonMeta(jsonFileName);

		IncreaseRC(jsonFileName);		// 增加引用计数

		JsonProjData jsonMeta = jsonDataDic[jsonFileName];
		
		// isLoop lives on the shared cache entry, so it takes the value from the latest call for
		// this file. MM does not release an entry while it is true.
		jsonMeta.isLoop = loop;
		
		if(aniBonePrefab == null){
			aniBonePrefab = Resources.Load("S_Effects/aniBonePrefab") as GameObject;
		}
		if(aniRootPrefab == null){
			aniRootPrefab = Resources.Load("S_Effects/aniBoneRootPrefab") as GameObject;
		}
		
		if(aniSkinPrefab == null){
			aniSkinPrefab = Resources.Load("S_Effects/aniSkinPrefab") as GameObject;
		}
		
		// NGUITools.AddChild instantiates the prefab under parent, so the position and scale set
		// next are relative to that parent.
		GameObject aniRootObj = NGUITools.AddChild(parent, aniRootPrefab);
		AniRoot aniRoot = aniRootObj.GetComponent<AniRoot>();
		aniRootObj.transform.localPosition = aniPos;
		aniRootObj.transform.localScale = aniScale;
		aniRoot.hurtFunc = hurtFunc;
		aniRoot.endFunc = endFunc;
		aniRoot.nodeNum = jsonMeta.boneDic.Count;
		aniRoot.jsonFileName = jsonFileName;
		aniRoot.jsonMeta = jsonMeta;
		aniRoot.isEffect = true;
		aniRoot.curAniName = aniNameInJson;
		aniRoot.rDic = replaceDic;
		// AniRoot.OneNodePlayOver decrements before testing for zero. A loopTimes of 0 therefore
		// never reaches zero again and the animation repeats, while 1 plays it once.
		if(loop){
			aniRoot.loopTimes = 0;
		}else{
			aniRoot.loopTimes = 1;
		}
		aniRoot.posTo = aniPosTo;
		aniRoot.moveTime = tweenTime;
		// totalFrames takes the stored dr, which LoadJsonMeta has already reduced by one.
		aniRoot.totalFrames = jsonMeta.aniDic[aniNameInJson].dr;
		
		Dictionary<string,BoneData> boneDic = jsonMeta.boneDic;

		
		hurtfirstIndex = jsonMeta.aniDic[aniNameInJson].firstEvtIndex;
		
		// First pass: every bone is created as a direct child of the root with its setup-pose
		// values, so all bones exist before any of them is reparented.
		foreach(KeyValuePair<string, BoneData> aniNodePair in boneDic){
			BoneData boneData = aniNodePair.Value;
			
			GameObject bone = NGUITools.AddChild(aniRootObj, aniBonePrefab);
			
			bone.transform.localPosition = new Vector3(boneData.pos1.x,boneData.pos1.y,0);
			bone.transform.localScale = new Vector3(boneData.scale1.x,boneData.scale1.y,1);
			// Bone rotation is stored in radians. It is converted to degrees and negated, so
			// 1.5708 becomes about -90 on the z axis.
			bone.transform.localEulerAngles = new Vector3(0,0,-boneData.rotation1*180/Mathf.PI);
			bone.name = aniNodePair.Key;
			aniRoot.aniNodeDic.Add(aniNodePair.Key, bone);
			AniBone boneScrip = bone.GetComponent<AniBone>();
			boneScrip.parentName = boneData.parent;

			GameObject skinObj = NGUITools.AddChild(bone, aniSkinPrefab);
			skinObj.name = "0_skin";
			// Draw order is the bone's z value offset by baseDepth, so with the default 40 a bone
			// with z 3 gets depth 43.
			skinObj.GetComponent<UITexture>().depth = baseDepth + boneData.depth;
			boneScrip.skinObj = skinObj;
		}
		
		// Second pass: each bone is nested under its parent bone. A parentName that is not in
		// aniNodeDic throws KeyNotFoundException.
		foreach(KeyValuePair<string, GameObject> aniNodePair in aniRoot.aniNodeDic){
			GameObject mo = aniNodePair.Value;		// 动画节点节点
			string moName = aniNodePair.Key;
			
			AniBone boneScrip = mo.GetComponent<AniBone>();		// 动画节点
			
			if(boneScrip.parentName != null && boneScrip.parentName != string.Empty){
				
				Vector3 posA = mo.transform.localPosition;
				Vector3 sA = mo.transform.localScale;
				Vector3 saA = mo.transform.localEulerAngles;

				Vector3 posC = new Vector3(posA.x,posA.y,posA.z);
				Vector3 sc = new Vector3(sA.x,sA.y,sA.z);
				Vector3 sac = new Vector3(saA.x,saA.y,saA.z);

				// Setting transform.parent keeps the world transform. Writing the saved local
				// values back afterwards makes the data's offsets relative to the parent bone
				// instead of the root.
				mo.transform.parent = aniRoot.aniNodeDic[boneScrip.parentName].transform;
				mo.transform.localPosition = posC;
				mo.transform.localScale = sc;
				mo.transform.localEulerAngles = sac;
				boneScrip.parentObj = aniRoot.aniNodeDic[boneScrip.parentName];
			}
		}

		return aniRootObj;
	}

	///--------------------  发招动画接口    故而是用的json文件名
	public static GameObject CreateAniObj(string jsonFileName, GameObject parent, Vector3 aniPos, Vector3 aniScale,
	                                    	AniRoot.VoidFuncGameObject endFunc=null, AniRoot.VoidFunc hurtFunc=null, int baseDepth = 40){
		
		// This overload takes the JSON file name directly. It leaves isEffect, curAniName,
		// loopTimes and movement at their defaults, so the caller starts playback with
		// AniRoot.Play(string, ...). The root is then not deactivated or destroyed automatically
		// at the end.
		LoadJsonMeta(jsonFileName);
		IncreaseRC(jsonFileName);		// 增加引用计数
		
		JsonProjData jsonMeta = jsonDataDic[jsonFileName];//取出字典中那json文件的所有信息
		
		if(aniBonePrefab == null){
			aniBonePrefab = Resources.Load("S_Effects/aniBonePrefab") as GameObject;
		}
		if(aniRootPrefab == null){
			aniRootPrefab = Resources.Load("S_Effects/aniBoneRootPrefab") as GameObject;
		}
		
		if(aniSkinPrefab == null){
			aniSkinPrefab = Resources.Load("S_Effects/aniSkinPrefab") as GameObject;
		}
		
		GameObject aniRootObj = NGUITools.AddChild(parent, aniRootPrefab);
		AniRoot aniRoot = aniRootObj.GetComponent<AniRoot>();
		aniRootObj.transform.localPosition = aniPos;
		aniRootObj.transform.localScale = aniScale;
		aniRoot.hurtFunc = hurtFunc;
		aniRoot.endFunc = endFunc;
		aniRoot.nodeNum = jsonMeta.boneDic.Count;
		aniRoot.jsonFileName = jsonFileName;
		aniRoot.jsonMeta = jsonMeta;
		
		Dictionary<string,BoneData> boneDic = jsonMeta.boneDic;
		
		foreach(KeyValuePair<string, BoneData> aniNodePair in boneDic){
			BoneData boneData = aniNodePair.Value;
			
			GameObject bone = NGUITools.AddChild(aniRootObj, aniBonePrefab);
			
			bone.transform.localPosition = new Vector3(boneData.pos1.x,boneData.pos1.y,0);
			bone.transform.localScale = new Vector3(boneData.scale1.x,boneData.scale1.y,1);
			bone.transform.localEulerAngles = new Vector3(0,0,-boneData.rotation1*180/Mathf.PI);
			bone.name = aniNodePair.Key;
			aniRoot.aniNodeDic.Add(aniNodePair.Key, bone);
			AniBone boneScrip = bone.GetComponent<AniBone>();
			boneScrip.parentName = boneData.parent;
			
			GameObject skinObj = NGUITools.AddChild(bone, aniSkinPrefab);
			skinObj.name = "0_skin";
			skinObj.GetComponent<UITexture>().depth = baseDepth + boneData.depth;
			boneScrip.skinObj = skinObj;
		}
		
		foreach(KeyValuePair<string, GameObject> aniNodePair in aniRoot.aniNodeDic){
			GameObject mo = aniNodePair.Value;
			string moName = aniNodePair.Key;
			
			AniBone boneScrip = mo.GetComponent<AniBone>();
			
			if(boneScrip.parentName != null && boneScrip.parentName != string.Empty){
				
				Vector3 posA = mo.transform.localPosition;
				Vector3 sA = mo.transform.localScale;
				Vector3 saA = mo.transform.localEulerAngles;
				
				Vector3 posC = new Vector3(posA.x,posA.y,posA.z);
				Vector3 sc = new Vector3(sA.x,sA.y,sA.z);
				Vector3 sac = new Vector3(saA.x,saA.y,saA.z);
				
				mo.transform.parent = aniRoot.aniNodeDic[boneScrip.parentName].transform;
				mo.transform.localPosition = posC;
				mo.transform.localScale = sc;
				mo.transform.localEulerAngles = sac;
				boneScrip.parentObj = aniRoot.aniNodeDic[boneScrip.parentName];
			}
		}
		
		return aniRootObj;
	}
	
	///////////解析json文件  字典jsonDataDic 存储jsonName,然后会根据json文件名和文件路径去读取这个json文件的数据，
	///---name  是 UI里 critEffName/ attEffName /   

	//-----以下方法是为了1.去找json文件的两个参数；2.通过json文件名加载json文件 ：先去字典里找，找到了则使用，没找到再去获取
	//--相当于对json文件的读取。判断有没有这个json文件  判断字典是否有这个 这个json文件的名字       判断字典是否包含这个文件名； 再次加载；
	private static void LoadJsonMeta(string jN){//如果,查找字典，是否有这个jsonfilename的字典
		// There are three outcomes. If the textures are already in memory, it returns at once. If
		// the entry is cached but its textures were released, only the atlas textures are reloaded
		// by the names kept in pngNameS. If there is no entry, everything is parsed.
		string filePath;
		if(jsonDataDic.ContainsKey(jN)){
			//如果Dic里有这个jsonName了，就不需要再重新读取json表了
			
			if(jsonDataDic[jN].pngInMemory == true){
				return;
			}
			
			float firstTime = Time.realtimeSinceStartup;
			
			for (int j = 0; j < jsonDataDic[jN].pngNameS.Count; j++) {
				filePath = "S_Effects/"+jN.Split('.')[0]+"/";
				
				// Index j follows the order in which the first parse filled pngNameS and pngS, and
				// frameData.texIndex relies on that order.
				jsonDataDic[jN].pngS[j] = Resources.Load<Texture2D>(filePath + jsonDataDic[jN].pngNameS[j].Split('.')[0]);
			}
			jsonDataDic[jN].pngInMemory = true;
			
			return;
		}
		
		if(jsonDataDic==null){
			jsonDataDic = new Dictionary<string,JsonProjData>();
		}
		
		JsonProjData jsonMeta = new JsonProjData();
		
		jsonDataDic.Add(jN,jsonMeta);

		// Folder and asset names drop everything after the first dot. So "fx.json" is read from
		// "S_Effects/fx/fx", and an atlas "fx_0.png" loads as "S_Effects/fx/fx_0".
		filePath = "S_Effects/"+jN.Split('.')[0]+"/";
		
		string fileName = jN.Split('.')[0];
		string txt = Resources.Load<TextAsset>(filePath+fileName).text;//把json文件转换成文本
		JsonData json_proj = JsonMapper.ToObject(txt);
		
		// json文件中表示骨胳动画的节点结构 name parent x y z kX kY
		JsonData json_armature_data = json_proj["armature_data"];
		JsonData json_bone_data = json_armature_data[0]["bone_data"];
		
		// 图片信息数组 name pX pY width height
		JsonData json_texture_data = json_proj["texture_data"];
		JsonData json_configPathS = json_proj["config_file_path"];
		// content_scale later divides sprite sizes. Fractional JSON numbers come out of LitJson as
		// double, so each is unboxed to double before being narrowed to float.
		float contentScale = (float)(double)json_proj["content_scale"];
		
		Dictionary<string, SpriteData> spriteDic = new Dictionary<string, SpriteData>();
		for (int i = 0; i < json_configPathS.Count; i++) {
			
			JsonData cPath = json_configPathS[i];
			string configPath = (string)cPath;
			
			//"battle_fazhao.xml"
			string configName = configPath.Split('.')[0];
			
			float myTime = Time.realtimeSinceStartup;
			
			//"battle_fazhao"
			string xmlStr = Resources.Load<TextAsset>(filePath+configName).text;

			myTime = Time.realtimeSinceStartup;
			
			// The atlas XML is read by fixed line positions, not by an XML parser, so the file
			// must keep exactly the line layout this code indexes.
			string[] lineS = xmlStr.Split ('\n');

			int length = lineS.Length;

			// The image file name is taken from the 13th line before the end, as the text between
			// the first '>' and the next '<'. For a line like <string>x.png</string> that text is
			// x.png.
			string xmlImageName = lineS[length-1-12].Split('>')[1].Split('<')[0];

			jsonMeta.pngNameS.Add(xmlImageName);
			
			
			//battle_fazhao.png  
			//把图片名后缀去掉调用resources加载接口（S_Effects/文件夹名/battle_fazhao） jsonMeta.pngS为图片集合
			string xmlImageNameWithoutExtension = xmlImageName.Split('.')[0];
			Texture2D t2d = Resources.Load<Texture2D>(filePath+xmlImageNameWithoutExtension);
			
			int width = t2d.width;
			int height = t2d.height;
			
			jsonMeta.pngS.Add(t2d);

			for( int c= 6; lineS[c].Contains("key")==true ; c= c+19)
			{
				string name = lineS[c].Split('>')[1].Split('<')[0];
				float width_config = System.Convert.ToInt32(lineS[c+3].Split('>')[1].Split('<')[0]);
				float height_config = System.Convert.ToInt32(lineS[c+5].Split('>')[1].Split('<')[0]);
				float pX = System.Convert.ToInt32(lineS[c+11].Split('>')[1].Split('<')[0]);
				float pY = System.Convert.ToInt32(lineS[c+13].Split('>')[1].Split('<')[0]);
				
				// spriteDic is keyed by the key text, and frames later look it up with the full
				// display name. A key repeated in a later atlas overwrites the earlier one.
				spriteDic[name] = new SpriteData();
				spriteDic[name].texIndex = i;
				// Scale and offset map the sprite's pixel rectangle to UVs, with y flipped because
				// Unity texture coordinates start at the bottom. In a 512x512 atlas, a 64x64
				// sprite at x 128, y 0 gets scale (0.125, 0.125), u 0.25 and v 1 - 64/512 = 0.875.
				spriteDic[name].scale = new Vector2(width_config/width,height_config/height);
				spriteDic[name].w = width_config;
				spriteDic[name].h = height_config;
				
				float u = pX/width;
				float v = 1-(pY+height_config)/height;
				spriteDic[name].offset = new Vector2(u,v);
			}
		}

		// pngInMemory marks the textures as loaded, both for the early return above and for MM.
		jsonMeta.pngInMemory = true;
		jsonMeta.lastUseTime = Time.realtimeSinceStartup;

		//json_proj里面的信息包括  json_armature_data，json_bone_data，json_texture_data，json_configPathS，contentScale。
		// 动画数据信息数组  dr fps mov_bone_data
		JsonData json_animation_data = json_proj["animation_data"][0];
		//字典分析各种信息
		//把texture_data里面的内容写到字典里面  存入的方式 以name为key ，srt为该名字name对应值的其他信息（）
		Dictionary<string, TexData> spriteTexDatas = new Dictionary<string, TexData>();
		// texture_data gives each image's size and pivot under its name. A duplicate name throws
		// at Add.
		for (int i = 0; i < json_texture_data.Count; i++) {
			JsonData json_single = json_texture_data[i];
			TexData texData = new TexData();
			String name = (string)json_single["name"];
			spriteTexDatas.Add(name,texData);
			texData.width = (float)(double)json_single["width"];
			texData.height = (float)(double)json_single["height"];
			texData.px = (float)(double)json_single["pX"];
			texData.py = (float)(double)json_single["pY"];
		}
		
		//单个骨胳 boneData，一个骨胳有多张贴图，就是dispDataS
		for (int i = 0; i < json_bone_data.Count; i++) {
			// Bones: setup-pose position, z order, scale and rotation, plus the list of display
			// images that a frame's dI indexes into.
			JsonData json_single = json_bone_data[i];
			String name = (string)json_single["name"];
			
			BoneData boneData = new BoneData();
			jsonMeta.boneDic.Add(name,boneData);
			
			boneData.parent = (string)json_single["parent"];
			
			float x = (float)(double)json_single["x"];
			float y = (float)(double)json_single["y"];
			float z = (int)json_single["z"];
			
			boneData.pos1 = new Vector3(x,y);//骨胳坐标
			boneData.depth = (int)z;//骨胳层级
			
			x = (float)(double)json_single["cX"];
			y = (float)(double)json_single["cY"];
			boneData.scale1 = new Vector2(x,y);//骨胳缩放
			
			x = (float)(double)json_single["kX"];
			boneData.rotation1 = x;//骨胳旋转
			
			// A key's presence is tested by searching the serialized JSON text of the bone for the
			// key's name. The same test is used for evt and color below.
			if(json_single.ToJson().Contains("display_data"))
			{
				JsonData display_data = json_single["display_data"];
				
				for(int k = 0; k < display_data.Count; k++)
				{
					JsonData json_single_disp = display_data[k];
					
					//图片切片名字
					
					String spriteName = (string)json_single_disp["name"];
					
					// Only the first skin_data entry of each display is read.
					JsonData skin_data = display_data[k]["skin_data"][0];
					
					DispData dispData = new DispData();
					boneData.dispDataS.Add(dispData);
					dispData.spriteName = spriteName;
					
					dispData.scale0.x = (float)(double)skin_data["cX"];
					dispData.scale0.y = (float)(double)skin_data["cY"];
					
					dispData.rotation0 = (float)(double)skin_data["kX"];
					
					string sNWithoutExtension = spriteName.Split('.')[0];
					float px = spriteTexDatas[sNWithoutExtension].px;
					float py = spriteTexDatas[sNWithoutExtension].py;
					float wi = spriteTexDatas[sNWithoutExtension].width;
					float he = spriteTexDatas[sNWithoutExtension].height;
					// px1 and py1 run from the pivot to the image centre, scaled. pX is a fraction
					// of the width, so pX 0.5 gives 0, and pX 0 on a 100-wide image at scale 1
					// gives 50.
					float px1 = (0.5f-px)*wi*dispData.scale0.x;
					float py1 = (0.5f-py)*he*dispData.scale0.y;
					
					float sin0 = Mathf.Sin(dispData.rotation0);
					float cos0 = Mathf.Cos(dispData.rotation0);
					
					Vector2 p = new Vector2((float)(double)skin_data["x"],(float)(double)skin_data["y"]);
					
					// The centre offset is rotated by rotation0 and added to the skin position.
					// With rotation 0, skin (10, 20) and offsets (50, 25), pos0 is (60, 45).
					dispData.pos0.x = p.x+px1*cos0+py1*sin0;
					dispData.pos0.y = p.y-px1*sin0+py1*cos0;
					
					dispData.width = (int)wi;
					dispData.height = (int)he;
				}
			}
		}
		
		//动画数据
		JsonData json_animation_data_all = json_animation_data["mov_data"];
		for (int i = 0; i < json_animation_data_all.Count; i++) {
			JsonData json_single = json_animation_data_all[i];
			
			
			MovData movData = new MovData();
			String name = (string)json_single["name"];
			jsonMeta.aniDic.Add(name,movData);
			// dr is stored minus one and fps is sc times 60, so dr 21 and sc 0.5 become 20 and 30.
			movData.dr = (int)json_single["dr"]-1;
			movData.fps = (float)(double)json_single["sc"]*60;
			
			JsonData json_animation_bone_all = json_single["mov_bone_data"];
			for (int j = 0; j < json_animation_bone_all.Count; j++) {
				JsonData json_bone_single = json_animation_bone_all[j];
				
				String boneName = (string)json_bone_single["name"];
				
				MovBoneData movBoneData = new MovBoneData();
				movBoneData.boneName = boneName;
				movData.movBoneDataDic.Add(boneName,movBoneData);
				
				// Every bone named in mov_bone_data must exist in bone_data, or this lookup throws
				// KeyNotFoundException.
				BoneData boneData = jsonMeta.boneDic[boneName];
				
				JsonData json_frame_data = json_bone_single["frame_data"];
				for (int k = 0; k < json_frame_data.Count; k++) {
					JsonData json_frame_single = json_frame_data[k];
					
					FrameData frameData = new FrameData();
					
					// dI picks the display image for this key frame. A negative dI hides the bone
					// and sets texIndex to -1.
					int dI = (int)json_frame_single["dI"];
					if(dI >= 0)
					{
						DispData dispData = boneData.dispDataS[dI];
						string sN = dispData.spriteName;
						SpriteData spriteData = spriteDic[sN];
						frameData.texIndex = spriteData.texIndex;
						
						frameData.texOffset = spriteData.offset;
						frameData.texScale = spriteData.scale;
						
						// Sizes are divided by content_scale and truncated, so a 128-pixel sprite
						// at scale 2 is drawn 64 wide.
						frameData.width = (int)((float)spriteData.w/contentScale);
						frameData.height = (int)((float)spriteData.h/contentScale);
						
						frameData.skinPos = dispData.pos0;
						frameData.skinScale = dispData.scale0;
						frameData.skinRotation = dispData.rotation0;
						
						frameData.hide = false;
					}
					else
					{
						frameData.texIndex = -1;
						frameData.hide = true;
					}
					
					float frameIndex = (int)json_frame_single["fi"];
					frameData.fi = (int)frameIndex;
					
					// firstEvtIndex keeps the smallest frame index that carries an event, across
					// all bones of the animation. The name-based CreateAniObj copies it into
					// hurtfirstIndex.
					if(json_frame_single.ToJson().Contains("evt"))
					{
						frameData.evt = (string)json_frame_single["evt"];
						if(frameData.fi < movData.firstEvtIndex){
							movData.firstEvtIndex = (int)frameData.fi;
						}
					}
					
					float x = (float)(double)json_frame_single["x"];
					float y = (float)(double)json_frame_single["y"];
					
					// Frame values are offsets from the bone's setup pose. Position and rotation
					// add the bone's values, while scale keeps the frame scale and bone scale
					// apart in scale2 and scale1.
					frameData.pos    = new Vector2(x,y)+boneData.pos1;
					
					x = (float)(double)json_frame_single["cX"];
					y = (float)(double)json_frame_single["cY"];
					frameData.scale2 = new Vector2(x,y);
					frameData.scale1 = boneData.scale1;
					x = (float)(double)json_frame_single["kX"];
					frameData.rotation = x + boneData.rotation1;
					
					frameData.tweenFrame = (bool)json_frame_single["tweenFrame"];

					if(json_frame_single.ToJson().Contains("color") ){
						JsonData json_color = json_frame_single["color"];
						// Colour channels go from 0-255 to 0-1, so r 255 becomes 1.0. Frames
						// without color are opaque white.
						float r = (int)json_color["r"]/255f;
						float g = (int)json_color["g"]/255f;
						float b = (int)json_color["b"]/255f;
						float va3 = (int)json_color["a"]/255f;
						frameData.color = new Color(r,g,b,va3);
					}else{
						frameData.color = new Color(1,1,1,1);
					}
					//加个0帧 如果第一帧的index不是0的话
					if(k==0 && frameData.fi!=0){
						// When a bone's first key frame is not at 0, a copy at frame 0 is inserted
						// without event or tween, so the bone shows its first pose from the start.
						// A first fi of 5 yields frames 0 and 5 with equal values.
						FrameData fd = new FrameData(frameData);
						fd.fi = 0;
						fd.evt = null;
						fd.tweenFrame = false;
						movBoneData.frameDataS.Add(fd);
					}
					
					movBoneData.frameDataS.Add(frameData);
				}
			}
		}
	}

	//---增加引用计数  静态方法 
	public static void IncreaseRC(string jN){
		// Throws KeyNotFoundException unless LoadJsonMeta has already created the entry.
		jsonDataDic[jN].referenceCounts++;
	}
	
	//--------减少引用计数  静态方法，
	public static void DecreaseRC(string jN){
		
		// Called from AniRoot.OnDestroy. At zero or below it runs MM, which scans every cached
		// entry, not only jN.
		jsonDataDic[jN].referenceCounts--;
		
		jsonDataDic[jN].lastUseTime = Time.realtimeSinceStartup;
		if(jsonDataDic[jN].referenceCounts <= 0){//静态方法只能访问静态成员
			MM(jN);
		}
	}

	public static void MM(string jN){
		
		float time1 = Time.realtimeSinceStartup;
		
		Dictionary<string, JsonProjData>.Enumerator enumerator = jsonDataDic.GetEnumerator();
		
		while(enumerator.MoveNext()){
			KeyValuePair<string,JsonProjData> kV = enumerator.Current;
			JsonProjData jMeta = kV.Value;
			
			// An entry is released only when its textures are loaded, nothing references it, and
			// its latest creator did not ask to loop.
			if(jMeta.pngInMemory == true && jMeta.referenceCounts <= 0 && !jMeta.isLoop
			   ) {
				
				// Texture references are set to null but the list keeps its length, so the reload
				// path in LoadJsonMeta can refill pngS by index.
				for (int i = 0; i < jMeta.pngS.Count; i++) {
					jMeta.pngS[i] = null;
				}
				jMeta.referenceCounts = 0;
				jMeta.pngInMemory = false;
				
				//释放内存
				List<string> ss = new List<string>(jMeta.rTexS.Keys);
				// Replacement textures loaded by AniRoot.Play are dropped too. The keys are copied
				// to a list first so that setting values does not disturb the dictionary's
				// enumeration.
				foreach (string s in ss) {
					jMeta.rTexS[s] = null;
				}
				jMeta.rTexS.Clear();
			}
		}
	}
	//动画管理器里面的资源释放接口AniManager
	//把记载的这个图集全部清空    void函数
	public static  void ReleaseAllMM() {
		// Unlike MM, this ignores reference counts and isLoop: it drops every loaded entry's
		// textures and zeroes its count.
		Dictionary<string,JsonProjData>.Enumerator enumerator = jsonDataDic.GetEnumerator();
		while(enumerator.MoveNext()){
			
			KeyValuePair<string,JsonProjData> kV = enumerator.Current;
			JsonProjData jMeta = kV.Value;
			
			if(jMeta.pngInMemory == true){	
				
				for (int i = 0; i < jMeta.pngS.Count; i++) {
					jMeta.pngS[i] = null;//把图集缓存强制释放调
				}
				jMeta.referenceCounts = 0;
				jMeta.pngInMemory = false;
				
				//释放内存
				List<string> ss = new List<string>(jMeta.rTexS.Keys);
				foreach (string s in ss) {
					jMeta.rTexS[s] = null;
				}
				jMeta.rTexS.Clear();
			}
		}

		// CreateAniObj reloads a prefab from Resources whenever it finds that prefab's static
		// field null.
		PublicFuntion.ResetNullOnUseRes(aniRootPrefab,aniBonePrefab,aniSkinPrefab);//--unity会默认有内存管理机制
	}
}
