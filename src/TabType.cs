/// <summary>
/// Int constants, because callers pass them where an int is taken: HOME, ZhenRong and BATTLE are
/// main tab indices (BaseMonoBehaviour.toSceneView's order); Bag and Recruit are only passed as
/// the list filters of getDataEquList and getDataDiziList (0 all, 1 those in the lineup).
/// </summary>
public class TabType
{
    /// <summary>DQ_Shouye_UI</summary>
    public const int HOME = 0;
    /// <summary>DQ_ZhenRong_UI; as a list filter, those in the lineup</summary>
    public const int ZhenRong = 1;
    /// <summary>CXL_GuanKa</summary>
    public const int BATTLE = 2;
    /// <summary>every item of the bag</summary>
    public const int Bag = 0;
    /// <summary>the heroes in the lineup</summary>
    public const int Recruit = 1;
}
