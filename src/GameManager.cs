/// <summary>
/// Session state shared through Singleton&lt;GameManager&gt;.Instance: the user's name, money and
/// access token, contact details, the chosen game id and system info. The host fills these in at
/// load, before any script reads them.
/// </summary>
public class GameManager
{
    public class UserInfo
    {
        public string username;
        public long money;
        public string accessToken;
    }

    public class SysInfo
    {
        public string currentNameIP = "IP";
    }

    public class Contact
    {
        public string fb_page;
        public string mobile;
    }

    public class HallScence
    {
        public byte gameId;
    }

    public EGameId GAME = EGameId.NONE;
    public UserInfo userInfo;
    public SysInfo sys_info = new SysInfo();
    public Contact contact = new Contact();
    public HallScence hallScenceSelect = new HallScence();
    public bool afb;
}
