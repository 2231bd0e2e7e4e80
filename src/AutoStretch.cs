/*
 * Rescales the object once at startup by how far the screen's aspect differs from a 960x640 design
 * aspect. Awake caches the authored local scale, and Start picks a rule from scaleType. Both
 * applies any ratio other than 1, Small only ratios above 1, Big only ratios below 1, and Custom
 * first clamps the ratio to MIN_ROTE..MAX_ROTE. Horizontal multiplies x and z by the ratio,
 * Vertical only y.
 */
using UnityEngine;

public class AutoStretch : MonoBehaviour
{
	public const float MAX_ROTE = 1.1f;
	public const float MIN_ROTE = 0.9f;
	
	public enum ScaleType
	{
		Both,			//都计算
		Small,
		Big,
		Custom,
	}
	
	public enum StretchStyle
	{
		Horizontal,
		Vertical,
	}
	
	public ScaleType scaleType;
	public StretchStyle stretchStyle;
	
	private Transform mTransform;
	private float x;
	private float y;
	private float z;
	
	
	void Awake()
	{
		mTransform =transform;
		// Small, Big and Custom multiply this cached authored scale, while Both multiplies the
		// live localScale read in Start.
		x=mTransform.localScale.x;
		y=mTransform.localScale.y;
		z=mTransform.localScale.z;
	}
	
	void Start()
	{
		// Ratio of the screen's aspect to a 960x640 design aspect; e.g. 1136x640 gives
		// 640*1136/(960*640) = 1.18, and 960x640 gives 1.
		float _screenRote = 640f*Screen.width/(960f*Screen.height); 
		switch(scaleType)
		{
		case ScaleType.Both:
			if(_screenRote!=1)
				mTransform.localScale = stretchStyle == StretchStyle.Horizontal ? 
					new Vector3(mTransform.localScale.x * _screenRote, mTransform.localScale.y * 1, mTransform.localScale.z * _screenRote):
					new Vector3(mTransform.localScale.x * 1, mTransform.localScale.y * _screenRote, mTransform.localScale.z * 1);
			break;
		
		case ScaleType.Small:
			if(_screenRote > 1)
				mTransform.localScale = stretchStyle == StretchStyle.Horizontal ? 
					new Vector3(x * _screenRote, y * 1, z * _screenRote):	
					new Vector3(x * 1, y * _screenRote, z * 1);
			break;
		
		case ScaleType.Big:
			if(_screenRote < 1)
				mTransform.localScale = stretchStyle == StretchStyle.Horizontal ? 
					new Vector3(x * _screenRote, y * 1, z * _screenRote):	
					new Vector3(x * 1, y * _screenRote, z * 1);
			break;
		
		case ScaleType.Custom:
			//限制缩放区间
			_screenRote = _screenRote < MIN_ROTE ? MIN_ROTE : 
					(_screenRote > MAX_ROTE ? MAX_ROTE : _screenRote);
			// Example: a 1136x640 ratio of 1.18 is clamped to 1.1, so with Horizontal an authored
			// x of 2 becomes 2.2.
			mTransform.localScale = stretchStyle == StretchStyle.Horizontal ? 
					new Vector3(x * _screenRote, y * 1, z * _screenRote):
					new Vector3(x * 1, y * _screenRote, z * 1);
			break;
		}
	}
	
}
