/*
 * Scales the object evenly on all axes by the screen-to-960x640 aspect ratio at startup.
 */
using UnityEngine;

public class BGScale : MonoBehaviour
{	
	
	private Transform mTransform;
	
	void Awake()
	{
		mTransform =transform;
	}
	
	void Start()
	{
		float _screenRote = 640f*Screen.width/(960f*Screen.height); 
		transform.localScale = new Vector3(_screenRote, _screenRote, _screenRote);
	}
}
