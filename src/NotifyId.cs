/// <summary>
/// Notification ids: mail in 200–210 and invite-friend in 220–226. InviteFriendMediator listens to
/// 220 and 222–226.
/// </summary>
public class NotifyId
{
    // Thư
    public const uint MAIL_ON_BACKGROUND = 200;
    public const uint MAIL_ON_GET_ALL = 201;
    public const uint MAIL_OUT_BACKGROUND = 202;
    public const uint MAIL_OUT_MESSAGE_RESULT = 203;
    public const uint MAIL_SEND = 204;
    public const uint MAIL_SEND_RESULT = 205;
    public const uint MAIL_DETAIL = 206;
    public const uint MAIL_DETAIL_RESULT = 207;
    public const uint MAIL_SHOW_DETAIL = 208;
    public const uint MAIL_DELETE = 209;
    public const uint REQUEST_COUNTER_MSG = 210;

    // Mời bạn
    public const uint REQUEST_FREE_GOLD = 220;
    public const uint REQUEST_LIST_FRIEND = 221;
    public const uint INVITE_FRIEND_LINK = 222;
    public const uint INVITE_FRIEND_SMS = 223;
    public const uint INVITE_FRIEND_MAIL = 224;
    public const uint INVITE_FRIEND_SHARE = 225;
    public const uint INVITE_FRIEND_VERIFY_CODE = 226;
}
