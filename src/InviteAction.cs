using System.Collections;

/// <summary>
/// Lời mời vào bàn gửi lên máy chủ game
/// </summary>
public class InviteAction
{
    public string cmd = "invite";
    public Hashtable param = new Hashtable();

    public InviteAction(string[] users)
    {
        param.Add("users", users);
    }
}
