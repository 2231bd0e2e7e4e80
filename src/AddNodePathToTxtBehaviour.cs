/*
 * Walks every descendant of the object carrying this component and writes one line per object to
 * nodeInfo.txt in the process working directory. Each line holds the object's name and its
 * slash-separated path below this object. Awake deletes any old file, then OnEnable starts a
 * depth-first walk in GetTransform. For each child, that walk builds the path with findParent and
 * appends the line with createORwriteConfigFile.
 */
using System.IO;
using UnityEngine;
public class AddNodePathToTxtBehaviour:BaseMonoBehaviour {
	Transform mTransform;
	FileInfo fileInfo;
	StreamWriter sw;
	string fileName = "nodeInfo.txt";

	//Awake()是用来初始化的，Unity中当一个场景开始的时候，引擎就会遍历整个场景中所有物体，调用每一个脚本的Awake()方法，然后再调用Start()方法。
	void Awake () {		
		mTransform = transform;
		// 如果存在就删除
		if(new FileInfo(fileName).Exists)
		{
			new FileInfo(fileName).Delete();
		}
	}
	//OnEnable()函数 其设计初衷为提供MonoBehavior作为MonoBehavior已经存在于场景中但目前未被激活状态时进行状态管理的一类功能的集成。
	void OnEnable () {
		// OnEnable runs after Awake, so the first listing goes to a fresh file. Each later
		// re-enable appends another full listing to the existing file.
		GetTransform(mTransform,string.Empty);	//从当前物体的调用这个脚本开始查找，给每个物体都回去路径添加到Txt文档中 
	}
	//路径对应信息的写入
	private void createORwriteConfigFile(string info){
		StreamWriter writer;
		// The file is opened, written with one line and closed on every call. It is created when
		// absent and appended to otherwise.
		FileInfo file = new FileInfo(fileName);
		if(!file.Exists)
		{
			writer = file.CreateText();
		}
		else
		{
			writer = file.AppendText();
		}
		writer.WriteLine(info);
		writer.Close();
		writer.Dispose();
	}

	//父控件里面查询，递归查询：check查询路径是不是有，name是对应的那个子控件的名字。
	//递归，父节点向下查询，再查，再查，如果找到直接return了；返回类型transform
	private Transform GetTransform(Transform check, string name){//框架结构为树形结构。
		 
		//check.parent 获取当前物体的父节点   check.gameObject 获取当前物体本身   这里循环调用是为了不只修改当前物体，还可以通过当前物体递归子集修改剩余同类物体
		//所有游戏物体上的脚本都经历这样的调用：Awake() OnEnable() FUpdate() OnDisable() OnDestroy()  没用循环只修改了一个游戏物体
		foreach(Transform child in check){
			print(findParent(child,mTransform));
			createORwriteConfigFile(child.name+"===>"+findParent(child,mTransform));
			
			if(child.name == name){
				return child;
			}
			
			GetTransform(child,name);
		}
		return null ;
	}

	// 获取某个节点到父节点的路径
	// 以find函数需要的路径格式返回
	// findNodeMap = find(findNodePath)
	// tf  要查找路径的节点
	// parent   到达的目标父节点
	// 父控件里面一直查询，一层一层添加路径
	private string findParent(Transform tf, Transform parent){
		string path = tf.name;
		// Ancestors are matched by name, not identity. For root R > A > B, findParent(B, R)
		// returns "A/B". If no ancestor has that name, the path runs up to the scene's top object.
		while(tf.parent!=null&&!tf.parent.name.Equals(parent.name)){
			tf=tf.parent;
			path = tf.name+"/"+path;
		}
		return path;
	}



}
