/*
 * Talks to the message web endpoint and turns each reply into a Gate notification: inbox and sent
 * lists, send results and single-message details. The view's mediator calls these methods and
 * receives the results. The manager keeps no message data of its own apart from two fields:
 * listOnMessage, which MessageView fills with rows keyed by msgid, and deleteMsgId, which the view
 * sets before a delete confirmation. Every request carries the current user's access token from
 * GameManager.
 */
using System;
using UnityEngine;
using System.Collections;
using MVC.entrance.gate;

public class MessageManager : ManagerSingleton<MessageManager>
{

    public string deleteMsgId;
    /// <summary>
    /// Maps each inbox msgid to its MessageItem row; MessageView creates, fills and clears it.
    /// </summary>
    public Hashtable listOnMessage;
    public void GetOnMessage()
    {
        Hashtable request = new Hashtable();
        request.Add("username", Singleton<GameManager>.Instance.userInfo.username);
        request.Add("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        // The "type" value selects the inbox here and the sent list in GetOutMessage; both go to
        // the same URL.
        request.Add("type", "ongoing");
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_MESSAGE, null, OnGetOnMessage, new object[] { request });
    }

    private void OnGetOnMessage(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            // A successful reply without a data entry sends nothing, so the view keeps its loading
            // spinner and its old rows.
            if (json.Contains(ServerWeb.DATA))
            {
                var messages = json[ServerWeb.DATA] as ArrayList;
                Gate.instance.sendNotification(NotifyId.MAIL_ON_GET_ALL, messages);
            }
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra. Vui lòng thử lại sau!");
        }
    }
    public void GetOutMessage()
    {
        Hashtable request = new Hashtable();
        request.Add("username", Singleton<GameManager>.Instance.userInfo.username);
        request.Add("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        request.Add("type", "outgoing");
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_MESSAGE, null, OnGetOutMessage, new object[] { request });
    }

    private void OnGetOutMessage(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            if (json.Contains(ServerWeb.DATA))
            {
                var messages = json[ServerWeb.DATA] as ArrayList;
                Gate.instance.sendNotification(NotifyId.MAIL_OUT_MESSAGE_RESULT, messages);
            }
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra. Vui lòng thử lại sau!");
        }
    }
    public void SendMessage(string from_user, string to_user, string subject, string body)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("from_user", from_user);
        wwwForm.AddField("to_user", to_user);
        wwwForm.AddField("subject", subject);
        wwwForm.AddField("body", body);
        wwwForm.AddField("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        // Unlike the list requests, sending passes its fields as a form and no extra request
        // table.
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_MESSAGE, wwwForm, OnSendMessageCallBack);
    }

    private void OnSendMessageCallBack(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            if (json.Contains(ServerWeb.MSG))
            {
                string msg = json[ServerWeb.MSG].ToString();
                UIManager.Instance.ShowMessage(msg);
            }
        }
        // This is sent whether or not the request succeeded, so the view can clear the form on
        // true or report failure on false.
        Gate.instance.sendNotification(NotifyId.MAIL_SEND_RESULT, isDone);
    }

    public void GetMessageDetail(string msgId)
    {
        // A null or empty id makes no request, so no detail result follows.
        if (string.IsNullOrEmpty(msgId))
        {
            return;
        }
        Hashtable request = new Hashtable();
        request.Add("username", Singleton<GameManager>.Instance.userInfo.username);
        request.Add("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        // The id is appended to the path, so msgid 42 is requested from the message URL plus
        // "/42".
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_MESSAGE + "/" + msgId, null, OnGetMessageDetailResponse, new object[] { request });

    }


    private void OnGetMessageDetailResponse(bool isDone, WWW response, IDictionary json)
    {

        // A failed detail request is dropped without any message, unlike the list callbacks.
        if (isDone)
        {
            if (json.Contains(ServerWeb.DATA))
            {
                var message = json[ServerWeb.DATA] as Hashtable;
                if (message != null)
                {
                    MessageModel messageModel = new MessageModel();
                    // The date is parsed with the Vietnamese culture. "to" and "from" are read
                    // only when present, while msgid, subject and body are read directly.
                    messageModel.created_time = Utility.Convert.StringToTime(message["created_time"].ToString(), "vi-VN");
                    if (message.ContainsKey("to"))
                    {
                        messageModel.to = message["to"].ToString();
                    }
                    if (message.ContainsKey("from"))
                    {
                        messageModel.from = message["from"].ToString();
                    }

                    messageModel.msgid = message["msgid"].ToString();
                    messageModel.subject = message["subject"].ToString();
                    messageModel.body = message["body"].ToString();
                    Gate.instance.sendNotification(NotifyId.MAIL_DETAIL_RESULT, messageModel);

                }
            }
        }
    }
}
