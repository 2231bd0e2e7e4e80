// Stand-in for NGUI's input side: UICamera (whose event mask the game uses to lock input), the
// event listener, buttons, toggles, text inputs and popup lists, and EventDelegate lists.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask m) { return m.value; }
    public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
}

public class UICamera : MonoBehaviour
{
    public LayerMask eventReceiverMask = -1;
    public static GameObject hoveredObject;
    /// <summary>
    /// Returns Camera.main here; NGUI's UICamera.mainCamera returns the camera of its main
    /// event-handling UICamera instead.
    /// </summary>
    public static Camera mainCamera { get { return Camera.main; } }
}

public class EventDelegate
{
    public delegate void Callback();
    Callback mCallback;
    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        // A named method is reached through SendMessage here, while NGUI's EventDelegate looks the
        // method up by reflection and invokes it directly.
        if (target != null && !string.IsNullOrEmpty(methodName)) { target.SendMessage(methodName, SendMessageOptions.DontRequireReceiver); return true; }
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            d.Execute();
            if (d.oneShot) list.Remove(d);
        }
    }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate d = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(d);
        return d;
    }
    public static void Set(List<EventDelegate> list, Callback callback) { list.Clear(); list.Add(new EventDelegate(callback)); }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick, onDragStart, onDragEnd;
    /// <summary>
    /// onSelect is never raised in this stub, which has no OnSelect handler, unlike NGUI's
    /// listener, which calls it when selection changes.
    /// </summary>
    public BoolDelegate onSelect;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponents<UIEventListener>().Length > 0 ? go.GetComponents<UIEventListener>()[0] : null;
        return listener ?? go.AddComponent<UIEventListener>();
    }
}

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick()
    {
        // isEnabled is only the component's enabled flag here; NGUI's UIButton also requires an
        // enabled collider and sets UIButton.current while onClick runs.
        if (!isEnabled) return;
        EventDelegate.Execute(onClick);
    }
}

/// <summary>
/// Empty in this stub, so nothing scales on hover or press as NGUI's UIButtonScale does.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> all = new List<UIToggle>();
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    /// <summary>A field this game added to NGUI's toggle; the tab bar sets it.</summary>
    public bool isRunTaiQiAnim;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mValue;
    [NonSerialized] bool mStarted;

    public bool value { get { return mStarted ? mValue : startsActive; } set { if (!mStarted || group == 0 || value || optionCanBeNone) Set(value); } }
    public bool isChecked { get { return value; } set { this.value = value; } }

    void Awake() { all.Add(this); }
    void OnDestroy() { all.Remove(this); }
    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        bool v = startsActive;
        mValue = !v;
        Set(v);
    }

    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle t in all) if (t != null && t.group == group && t.value) return t;
        return null;
    }

    void OnClick() { if (enabled && (group == 0 || !value)) value = !value; }

    public void Set(bool state)
    {
        if (!mStarted) { startsActive = state; return; }
        if (mValue == state) return;
        mValue = state;
        if (state && group != 0)
            foreach (UIToggle t in all.ToArray())
                if (t != this && t != null && t.group == group && t.mValue) t.Set(false);
        UIToggle previous = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = previous;
    }
}

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public static UIInput current;
    public UILabel label;
    public string defaultText = "";
    public int characterLimit;
    public InputType inputType;
    public bool isSelected;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";

    /// <summary>NGUI's input is made with its label, a child named Label.</summary>
    void Awake() { if (label == null) label = transform.Find("Label").GetComponent<UILabel>(); }

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            // The label always shows the raw value here; NGUI shows defaultText for an empty value
            // and masks Password input.
            if (label != null) label.text = value;
            UIInput previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
    public string text { get { return value; } set { this.value = value; } }
    /// <summary>The Return key on the keyboard.</summary>
    public void Submit()
    {
        UIInput previous = current;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = previous;
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            UIPopupList previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}
