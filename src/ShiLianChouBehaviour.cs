/*
 * Lets this panel close itself. On Awake it finds the scene object named gb_btn and routes its
 * clicks to ButtonClick, which destroys this component's GameObject.
 */
using UnityEngine;

public class ShiLianChouBehaviour : BaseMonoBehaviour
{
	public ShiLianChouBehaviour()
	{
	}
	
	// Use this for initialization
	void Awake()
	{
		initView();
	}

    void initView()
	{
		GameObject Button = GameObject.Find("gb_btn").gameObject;
		GetEventListener(Button).onClick = ButtonClick;
	}
    void ButtonClick(GameObject obj)
    {
        switch (obj.name)
        {
             case "gb_btn":
                Destroy(gameObject);
                break;
        }
    }


}
