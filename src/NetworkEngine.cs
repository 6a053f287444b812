/*
 * Game-server link over TCP. Start connects, starts a background thread that queues each received
 * line, and sends a login that needs the user name to be set already. Update drains the queue on
 * the main thread, decodes each line and dispatches its id and data through Gate. Sends write the
 * parameters plus cmd as one JSON line.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// Kết nối tới máy chủ game: mỗi yêu cầu một dòng JSON; mỗi dòng máy chủ gửi về là một Notification {id, data}
/// </summary>
public class NetworkEngine : MonoBehaviour
{
    public static NetworkEngine Instance;

    public string host = "localhost";
    public int port = 9933;

    private TcpClient client;
    private StreamWriter writer;
    /// <summary>
    /// Hands lines from the reader thread to Update without a lock.
    /// </summary>
    private ConcurrentQueue<string> received = new ConcurrentQueue<string>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        try
        {
            client = new TcpClient(host, port);
            // AutoFlush sends each request as soon as its line is written.
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            StreamReader reader = new StreamReader(client.GetStream());
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.Enqueue(line);
                    }
                }
                catch (IOException)
                {
                }
                // When the reader stops, at end of stream or on an IO error, clearing writer makes
                // later sends report that there is no connection.
                writer = null;
                Utility.ShowErrorLog("Mất kết nối máy chủ game!");
            }) { IsBackground = true }.Start();
            SendExtentionRequest("login", new Hashtable() { { "username", Singleton<GameManager>.Instance.userInfo.username } });
        }
        catch (SocketException e)
        {
            Utility.ShowErrorLog("Không kết nối được máy chủ game: " + e.Message);
        }
    }

    // xử lý trên luồng chính
    void Update()
    {
        string line;
        while (received.TryDequeue(out line))
        {
            // Each line must be a JSON object with id and data; an id decoded as 171.0 prints as
            // "171" and parses back to 171.
            Hashtable message = (Hashtable)JSON.JsonDecode(line);
            MVC.entrance.gate.Gate.instance.sendNotification(uint.Parse(message["id"].ToString()), message["data"]);
        }
    }

    void OnDestroy()
    {
        if (client != null)
        {
            client.Close();
        }
    }

    public static void SendExtentionRequest(InviteAction action)
    {
        SendExtentionRequest(action.cmd, action.param);
    }

    public static void SendExtentionRequest(string cmd, Hashtable param)
    {
        if (Instance == null || Instance.writer == null)
        {
            Utility.ShowErrorLog("Chưa kết nối máy chủ game!");
            return;
        }
        // Writes cmd into the caller's Hashtable, so ChatMediator's {text} goes out holding both
        // text and cmd chat.
        param["cmd"] = cmd;
        Instance.writer.WriteLine(JSON.JsonEncode(param));
    }
}
