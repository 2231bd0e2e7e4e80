/// <summary>
/// Second command number of the inner-pill requests (IflyCommand.danyao). 2 is also what the
/// pill picker (NeiDanSaiXuanBehaviour) sends for the pill data, and 5 there equips a pill.
/// </summary>
public enum DanYaoCommand
{
    danYao_quYuInfo = 1,
    danYao_getData = 2,
    danYao_lianDan = 3,
    danYao_dingJiLianDan = 4,
    danYao_mgiUpdate = 6
}
