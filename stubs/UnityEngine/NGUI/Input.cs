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
    public class MouseOrTouch { public Vector2 pos, delta, totalDelta; public GameObject current, pressed; }
    public LayerMask eventReceiverMask = -1;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static Vector2 lastTouchPosition;
    public static GameObject hoveredObject, selectedObject;
    public static int currentTouchID = -1;
    public static bool isDragging;
    public static Camera mainCamera { get { return Camera.main; } }
    public static UICamera current { get { return Camera.main.GetComponent<UICamera>(); } }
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
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
    public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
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
    public static void Add(List<EventDelegate> list, EventDelegate ev) { list.Add(ev); }
    public static void Set(List<EventDelegate> list, Callback callback) { list.Clear(); list.Add(new EventDelegate(callback)); }
    public static void Set(List<EventDelegate> list, EventDelegate ev) { list.Clear(); list.Add(ev); }
    public static bool Remove(List<EventDelegate> list, Callback callback) { return list.RemoveAll(d => d.mCallback == callback) > 0; }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    public VoidDelegate onSubmit, onClick, onDoubleClick, onDragStart, onDragEnd, onDragOver, onDragOut;
    public BoolDelegate onHover, onPress, onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
    void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponents<UIEventListener>().Length > 0 ? go.GetComponents<UIEventListener>()[0] : null;
        return listener ?? go.AddComponent<UIEventListener>();
    }
}

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = Color.white, pressed = Color.gray, disabledColor = Color.gray;
    public Color defaultColor = Color.white;
    public float duration = 0.2f;
    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite;
    void OnClick()
    {
        if (!isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f), pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;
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
    public string selection { get { return value; } set { this.value = value; } }
    public void AddItem(string text) { items.Add(text); }
    public void Clear() { items.Clear(); }
}
