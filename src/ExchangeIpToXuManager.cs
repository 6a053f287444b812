/*
 * Web calls for converting balance. GetRate fetches the "ip_to_xu" rate and announces it as
 * notification 309. SendExchangeIpToXu posts an IP-to-XU conversion of the given amount. After
 * that, any reply that carries a status shows the server message and sends 324 so the view
 * refreshes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeIpToXuManager : ManagerSingleton<ExchangeIpToXuManager>
{
    public void GetRate()
    {
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_GET_MONEY_EXCHANGE_RATE, null, OnHandlerRate, null);
    }

    private void OnHandlerRate(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            // The status must be "1", and Data["ip_to_xu"] must hold a number that float.Parse
            // accepts.
            if (json.Contains(ServerWeb.STATUS) && json[ServerWeb.STATUS].ToString() == "1")
            {
                Hashtable Data = json[ServerWeb.DATA] as Hashtable;
                float _rate = float.Parse(Data["ip_to_xu"].ToString());
                MVC.entrance.gate.Gate.instance.sendNotification(309, _rate);
            }
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra vui lòng thử lại!");
        }
    }

    public void SendExchangeIpToXu(long IP)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", Singleton<GameManager>.Instance.userInfo.username);
        form.AddField("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        form.AddField("currency_from", "IP");
        form.AddField("currency_to", "XU");
        form.AddField("amount", IP.ToString());

        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_MONEY_EXCHANGE, form, OnHandlerExchange);
    }

    private void OnHandlerExchange(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            // Any status value, success or failure, shows the message and triggers the refresh.
            if (json.Contains(ServerWeb.STATUS))
            {
                UIManager.Instance.ShowMessage(json[ServerWeb.MSG].ToString());
                MVC.entrance.gate.Gate.instance.sendNotification(324);
            }
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra vui lòng thử lại!");
        }
    }
}
