/// <summary>
/// The player's own row of the arena list (type "3"), with the record the reply's last line
/// gives: wins, losses and the passes (战帖) left.
/// </summary>
public class PlayerBiWuInfo : BiWuInfo
{
    public string win;
    public string lost;
    public string ciShu;
}
