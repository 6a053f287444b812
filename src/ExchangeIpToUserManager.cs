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
        CallBackResponse callBackResponse = new CallBackResponse(OnHandlerGetFee);
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_TRANSFER, null, callBackResponse, hash);
    }

    private void OnHandlerGetFee(bool isDone, WWW response, IDictionary json)
    {
        if (isDone)
        {
            if (json.Contains(ServerWeb.STATUS))
            {
                if (json[ServerWeb.STATUS].ToString() == "1")
                {
                    Hashtable Data = json[ServerWeb.DATA] as Hashtable;

                    MVC.entrance.gate.Gate.instance.sendNotification(320, Data);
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
        form.AddField("fee", fee.ToString());
        form.AddField("currency", currency);

        CallBackResponse callBackResponse = new CallBackResponse(OnHandlerTranfer);
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_TRANSFER, form, callBackResponse);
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
            UIManager.Instance.ShowMessage(json[ServerWeb.MSG].ToString());
        }
        else
        {
            UIManager.Instance.ShowMessage("Có lỗi xảy ra vui lòng thử lại!");
        }
    }
}
