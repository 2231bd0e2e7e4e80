using UnityEngine;

/// <summary>
/// The equipment detail screen with its set bonus (FH_EquInfoDlg). SetSelEqu and toviewname are
/// set before the screen is shown.
/// </summary>
public class TaozhuangBehaviour : BaseMonoBehaviour
{
    private static EquInfo m_SelEqu;
    /// <summary>The view the screen returns to.</summary>
    public static string toviewname;

    public static void SetSelEqu(EquInfo info)
    {
        m_SelEqu = info;
    }
}
