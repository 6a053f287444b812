/// <summary>
/// A player summary for the invite list: name, money and avatar URL.
/// </summary>
public class PlayerModel
{
    public string userName;
    public long money;
    public string avatar;
}
