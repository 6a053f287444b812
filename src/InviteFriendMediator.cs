/*
 * Handles the invite-friend notifications under mediator id 41. REQUEST_FREE_GOLD fetches an
 * invite code and link over a GET to the invite URL, keeps both and shows the code in the view.
 * The link, SMS, mail and share notifications open URLs built from the kept code and link.
 * VERIFY_CODE POSTs a friend's code to the same URL and shows the server's message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MVC.entrance.gate;
using MVC.interfaces;
using UnityEngine;

public class InviteFriendMediator : ViewMediator
{
    public const uint NAME = 41;

    /// <summary>
    /// Empty until GetInviteCode succeeds, so links or texts built before then carry empty values.
    /// </summary>
    private string code = string.Empty;
    private string link = string.Empty;

    public InviteFriendMediator(InviteFriendView view, uint id = NAME) : base(id, view)
    { }

    public override IList<uint> listReferNotification()
    {
        return new List<uint>()
        {
            NotifyId.REQUEST_FREE_GOLD,
            NotifyId.INVITE_FRIEND_LINK,
            NotifyId.INVITE_FRIEND_SMS,
            NotifyId.INVITE_FRIEND_MAIL,
            NotifyId.INVITE_FRIEND_SHARE,
            NotifyId.INVITE_FRIEND_VERIFY_CODE
        };
    }

    public override void handleNotification(INotification notification)
    {
        InviteFriendView view = _viewComponent as InviteFriendView;
        if (view != null)
        {
            // Rebuilt on every notification from the current code and link, so it always uses the
            // latest fetch.
            string text = "Chơi game bài cùng mình nhé! Nhập mã " + code + " để nhận quà: " + link;
            switch (notification.notifyId)
            {
                case NotifyId.REQUEST_FREE_GOLD:
                    GetInviteCode(view);
                    break;
                case NotifyId.INVITE_FRIEND_LINK:
                    Application.OpenURL(link);
                    break;
                case NotifyId.INVITE_FRIEND_SMS:
                    Application.OpenURL("sms:?body=" + Uri.EscapeDataString(text));
                    break;
                case NotifyId.INVITE_FRIEND_MAIL:
                    Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString("Mời bạn chơi game") + "&body=" + Uri.EscapeDataString(text));
                    break;
                case NotifyId.INVITE_FRIEND_SHARE:
                    Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(link));
                    break;
                case NotifyId.INVITE_FRIEND_VERIFY_CODE:
                    VerifyCode((string)notification.body);
                    break;
            }
        }
    }

    private void GetInviteCode(InviteFriendView view)
    {
        Hashtable request = new Hashtable();
        request.Add("username", Singleton<GameManager>.Instance.userInfo.username);
        request.Add("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        // A null form plus a Hashtable argument makes ServerWeb send a GET with these fields as
        // the query string.
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_INVITE_FRIEND, null, delegate (bool isDone, WWW response, IDictionary json)
        {
            // isDone is true only when the body parsed as a JSON object; status 1, which ToString
            // gives as "1", marks success, and anything else shows the failure message.
            if (isDone && json[ServerWeb.STATUS].ToString() == "1")
            {
                Hashtable data = json[ServerWeb.DATA] as Hashtable;
                code = data["code"].ToString();
                link = data["link"].ToString();
                view.SetInviteCode(code);
            }
            else
            {
                UIManager.Instance.ShowMessage("Không lấy được mã mời!");
            }
        }, request);
    }

    private void VerifyCode(string friendCode)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", Singleton<GameManager>.Instance.userInfo.username);
        form.AddField("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        form.AddField("code", friendCode);
        // Passing a form makes this a POST, which is what sets it apart from the code fetch on the
        // same URL.
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_INVITE_FRIEND, form, delegate (bool isDone, WWW response, IDictionary json)
        {
            // When the body parses, the server's msg is shown whether or not it reports success.
            UIManager.Instance.ShowMessage(isDone ? json[ServerWeb.MSG].ToString() : "Có lỗi xảy ra vui lòng thử lại!");
        });
    }
}
