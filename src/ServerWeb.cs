/*
 * Web access through WWW coroutines run on the one instance set in Awake. Each URL property adds a
 * path to BASE_URL when it is read, so a changed BASE_URL applies to every later request.
 * Callbacks get isDone only when the body is a JSON object; every failure is logged first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ServerWeb : MonoBehaviour
{
    public const string STATUS = "status";
    public const string DATA = "data";
    public const string MSG = "msg";

    public static string BASE_URL = "http://localhost:8080/";

    public static string URL_MESSAGE { get { return BASE_URL + "message"; } }
    public static string URL_SEND_FIELDBACK { get { return BASE_URL + "feedback"; } }
    public static string URL_TRANSFER { get { return BASE_URL + "transfer"; } }
    public static string URL_GET_MONEY_EXCHANGE_RATE { get { return BASE_URL + "exchange_rate"; } }
    public static string URL_MONEY_EXCHANGE { get { return BASE_URL + "exchange"; } }
    public static string URL_INVITE_FRIEND { get { return BASE_URL + "invite"; } }

    private static ServerWeb instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Có form thì POST, không thì GET với các trường của Hashtable args[0]
    /// </summary>
    public static void HttpSimpleAuthentication(string url, WWWForm form, CallBackResponse callback, params object[] args)
    {
        // The query is built only when there is no form and the first extra argument is a
        // Hashtable, so {username: a} on the invite URL gives invite?username=a. Key order follows
        // Hashtable enumeration.
        if (form == null && args != null && args.Length > 0 && args[0] is Hashtable query)
        {
            string separator = "?";
            foreach (DictionaryEntry field in query)
            {
                url += separator + Uri.EscapeDataString(field.Key.ToString()) + "=" + Uri.EscapeDataString(field.Value.ToString());
                separator = "&";
            }
        }
        // Needs Awake to have run; the coroutine runs on that instance.
        instance.StartCoroutine(Request(form == null ? new WWW(url) : new WWW(url, form), callback));
    }

    private static IEnumerator Request(WWW www, CallBackResponse callback)
    {
        yield return www;
        // An HTTP error skips decoding, and a JSON array fails the IDictionary cast, so both reach
        // the callback as not done.
        IDictionary json = www.error == null ? JSON.JsonDecode(www.text) as IDictionary : null;
        if (json == null)
        {
            Utility.ShowErrorLog("Web: " + (www.error ?? www.text));
        }
        callback(json != null, www, json);
    }

    /// <summary>
    /// Tải ảnh; lỗi thì trả về defaultTexture
    /// </summary>
    public static void GetImageFromUrl(string url, Texture defaultTexture, UnityAction<Texture> callback)
    {
        instance.StartCoroutine(LoadImage(new WWW(url), defaultTexture, callback));
    }

    private static IEnumerator LoadImage(WWW www, Texture defaultTexture, UnityAction<Texture> callback)
    {
        yield return www;
        // Falls back to defaultTexture on any download error.
        callback(www.error == null ? www.texture : defaultTexture);
    }
}
