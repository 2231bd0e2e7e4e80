using UnityEngine;

/// <summary>
/// Sits on a list inside a panel that itself scrolls: parentScroll is the outer scroll view, set
/// by the panel once it knows where it was placed, so drags can reach the outer list.
/// </summary>
public class ScrollControl : MonoBehaviour
{
    public UIScrollView parentScroll;
}
