/// <summary>
/// Second command numbers (cmd2) of the player's service (SERVICE_TYPE.USER). The announcement
/// list is the (3,17) the home sends; the code and friend-code requests show nowhere else, so they
/// take numbers that no other 3,x request uses.
/// </summary>
public enum Exec_PHP_Method
{
    SERVICE_EXEC_PHP_POST_CDKEY = 16,
    SERVICE_EXEC_PHP_POST_LIST = 17,
    POST_HAOYOU = 18
}
