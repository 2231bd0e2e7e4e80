/// <summary>
/// Second command numbers of the dungeon requests (Request.FUBEN): 2 the attempts used today, 3
/// a dungeon stage's fight, as TransView3 and TransView5 send them.
/// </summary>
public enum FuBenRequest
{
    Request = 2,
    Request4 = 3
}
