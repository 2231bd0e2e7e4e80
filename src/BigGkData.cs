using UnityEngine;

/// <summary>
/// Position and image name for one large stage on the map.
/// </summary>
public class BigGkData
{
	/// <summary>
	/// 初始化大关卡
	/// </summary>
	/// <param name="pos">大关卡坐标.</param>
	/// <param name="name">图片名称.</param>
	public BigGkData(Vector2 pos, string name)
	{
		lPos = pos;
		imageName = name;
	}
	
	/// <summary>
	/// 坐标
	/// </summary>
	public Vector2 lPos;
	
	/// <summary>
	/// 图片名称
	/// </summary>
	public string imageName;
}
