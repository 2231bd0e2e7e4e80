/*
 * Destroys its own GameObject when the scene object named "Button" is clicked.
 */
using UnityEngine;

public class HelpBehaviour : BaseMonoBehaviour
{
    GameObject button;

    void Awake()
    {
        button = GameObject.Find("Button").gameObject;

        GetEventListener(button.gameObject).onClick = ButtonClick;
    }

    void ButtonClick(GameObject obj)
    {
        Destroy(this.gameObject);
    }


}
