/*
 * Runs the invite-friend popup. It registers an InviteFriendMediator when awoken and removes it by
 * name on destroy. Once started, it asks through Gate for free-gold and friend-list data, and each
 * button press becomes a Gate notification or a browser open. Results come back through the
 * mediator, which can call SetInviteCode to fill the label.
 */
using MVC.entrance.gate;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendView : PopupBase
{
    public Button btnInvite;
    public Button btnSMS;
    public Button btnMail;
    public Button btnConfirm;
    public Button btnLike;
    public Button btnShare;
    public InputField txtCode;
    public Text lblCode;

    public override string uiName { get { return "ui_invite_friend"; } }
    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);
        Gate.instance.registerMediator(new InviteFriendMediator(this));
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Gate.instance.removeMediator(InviteFriendMediator.NAME);
    }

    public override void Start()
    {
        base.Start();
        // Both requests go out on every Start, before any button is wired, so the data starts
        // loading as soon as the popup appears.
        Gate.instance.sendNotification(NotifyId.REQUEST_FREE_GOLD);
        Gate.instance.sendNotification(NotifyId.REQUEST_LIST_FRIEND);

        btnInvite.onClick.AddListener(() =>
        {
            Gate.instance.sendNotification(NotifyId.INVITE_FRIEND_LINK);
        });

        btnSMS.onClick.AddListener(() =>
        {
            Gate.instance.sendNotification(NotifyId.INVITE_FRIEND_SMS);
        });

        btnMail.onClick.AddListener(() =>
        {
            Gate.instance.sendNotification(NotifyId.INVITE_FRIEND_MAIL);
        });

        btnLike.onClick.AddListener(() =>
        {
            LikeFacebook();
        });

        btnShare.onClick.AddListener(() =>
        {
            ShareFacebook();
        });
        btnConfirm.onClick.AddListener(() =>
        {
            // An empty field stops here with a message, so the verify notification never carries
            // an empty code.
            if (string.IsNullOrEmpty(txtCode.text))
            {
                UIManager.Instance.ShowMessage("Mã code không được để trống!");
                return;
            }
            Gate.instance.sendNotification(NotifyId.INVITE_FRIEND_VERIFY_CODE, txtCode.text);
        });
    }

    public void SetInviteCode(string code)
    {
        // A null or empty code is ignored, and the label keeps whatever it showed before.
        if (!string.IsNullOrEmpty(code))
        {
            Utility.ShowDebugLog("Code:" + code);
            lblCode.text = code;
        }
    }
    public void LikeFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage");
    }
    public void ShareFacebook()
    {
        Gate.instance.sendNotification(NotifyId.INVITE_FRIEND_SHARE);
    }
}
