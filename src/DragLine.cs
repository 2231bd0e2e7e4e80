/*
 * Draws a polyline as a chain of textured segments, one prefab instance for each pair of
 * neighbouring points in listTransformDot. Setting IsVisible to true builds the segments once
 * through Init, and updateAllDot lays them out again after points move. Each segment sits at its
 * start point, is turned toward the next point and is sized to a whole number of texture tiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragLine : MonoBehaviour
{
	public List<Vector3> listTransformDot = new List<Vector3>();
	public List<UITexture> listDot = new List<UITexture>();
	public GameObject prefab;

	private bool isVisible;
	private bool isCreate;
	private float lenth;
	private int itemWidth=10;

	public bool IsVisible 
	{
		set
		{ 
			isVisible = value;	
			if(isVisible && !isCreate)
			{
				Init();
			}
		}
		get
		{
			return isVisible;
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		prefab = Resources.Load("Prefabs/SOLRIVAN_Dot") as GameObject;
	}

	//初始化
	public void Init()
	{
		// Segments number one fewer than points, so a single point yields nothing.
		int count = listTransformDot.Count - 1;
		if(count == 0)
			return;
		for(int i = 0;i < count;i++)
		{
			listDot.Add(createItem());
			updateDot(i+1);
		}
		isCreate = true;
	}

	//设置显示
	public void setDotVisibel(bool isVisibel)
	{
		foreach(UITexture ui in listDot)
		{
			ui.gameObject.SetActive(isVisibel);
		}
	}

	//更新一个点
	private void updateDot(int line)
	{
		line-=1;
		Transform tf = listDot[line].transform;
		tf.localPosition = listTransformDot[line];
		tf.rotation = Quaternion.Euler(new Vector3(0,0,-getAngle(listTransformDot[line],listTransformDot[line+1])));
		// getAngle on the line above stored the point distance in lenth. Dividing by the tile
		// width gives the tile count: 47 units at width 10 gives 4 tiles, a 40-wide widget and a
		// uvRect 4 wide.
		lenth/=itemWidth;
		listDot[line].uvRect = new Rect(0, 0, (int)(lenth), 1);
		listDot[line].width = ((int)lenth)*itemWidth;
	}

	//更新所有点
	public void updateAllDot()
	{
		for(int i = 0; i < listTransformDot.Count - 1;i++)
		{
			updateDot(i + 1);
		}
	}

	//取两点的角度
	private float getAngle(Vector3 v1,Vector3 v2)
	{
		Vector3 v1_v2 = Vector3.Normalize(v2-v1);
		lenth = Vector3.Distance(v2,v1);
		float angle = Mathf.Acos(Vector3.Dot(v1_v2,new Vector3(1,0,0)))*180/3.1415927f; 
		// Acos alone gives 0 to 180 degrees, so the sign is set from which point is higher.
		if(v2.y > v1.y)
			angle = -angle;	
		return angle;
	}

	//创建一个Item
	private UITexture createItem()
	{
		GameObject obj = Instantiate(prefab) as GameObject;
		UITexture ui = obj.GetComponent<UITexture>();
		ui.rawPivot = UIWidget.Pivot.Left;
		ui.transform.parent = transform;
		ui.transform.localScale = new Vector3(1,1,1);
		itemWidth = ui.width;
		return ui;
	}


}
