/*
 * Talks to the web server about user-to-user transfers and reports results through Gate
 * notifications. GetFee posts the username and access token to the transfer URL without a form. On
 * status "1" it forwards the response's data table as notification 320. SendExchangeIpToUser posts
 * the transfer fields to the same URL. On status "1" it sends 323, and every completed reply shows
 * the server's message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeIpToUserManager : ManagerSingleton<ExchangeIpToUserManager>
{
    public void GetFee()
    {
        Hashtable hash = new Hashtable();
        hash.Add("username", Singleton<GameManager>.Instance.userInfo.username);
        hash.Add("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_TRANSFER, null, OnHandlerGetFee, hash);
    }

    private void OnHandlerGetFee(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            // A completed reply without status "1" is dropped silently. Only a failed request
            // shows the generic error.
            if (json.Contains(ServerWeb.STATUS))
            {
                if (json[ServerWeb.STATUS].ToString() == "1")
                {
                    MVC.entrance.gate.Gate.instance.sendNotification(320, json[ServerWeb.DATA] as Hashtable);
                }
            }
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra vui lòng thử lại!");
        }
    }

    public void SendExchangeIpToUser(long IP, string username, string reason, float fee, string currency)
    {
        WWWForm form = new WWWForm();
        form.AddField("from_user", Singleton<GameManager>.Instance.userInfo.username);
        form.AddField("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        form.AddField("to_user", username);
        form.AddField("note", reason);
        form.AddField("amount", IP.ToString());
        // The fee is sent as the fraction, for example 0.02, formatted by float.ToString.
        form.AddField("fee", fee.ToString());
        form.AddField("currency", currency);

        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_TRANSFER, form, OnHandlerTranfer);
    }

    private void OnHandlerTranfer(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            if (json.Contains(ServerWeb.STATUS))
            {
                if (json[ServerWeb.STATUS].ToString() == "1")
                {
                    MVC.entrance.gate.Gate.instance.sendNotification(323);
                }
            }
            // Shown for every completed reply, whether the transfer succeeded or not.
            UIManager.Instance.ShowMessage(json[ServerWeb.MSG].ToString());
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra vui lòng thử lại!");
        }
    }
}
