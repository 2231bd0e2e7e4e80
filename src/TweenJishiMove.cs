/*
 * Links two buttons to this object's TweenPosition: the up button plays it forward and the down
 * button plays it in reverse.
 */
using UnityEngine;


public class TweenJishiMove: MonoBehaviour
{ 
		public GameObject upButton;
		public GameObject downButton;
		 	// Use this for initialization
		void Start ()
		{ 
				// Both click delegates below share this one tween.
				TweenPosition tp = transform.GetComponent<TweenPosition> (); 
			   
				UIEventListener.Get(upButton).onClick = delegate(GameObject go) {
						
						tp.PlayForward ();
				};
				UIEventListener.Get(downButton).onClick = delegate(GameObject go) {
						
						tp.PlayReverse ();
				};
		} 
}
