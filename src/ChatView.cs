/*
 * Runs the in-game chat panel: it sends typed or preset messages, appends received ones to a
 * scrolling log and shows each one as a bubble over the matching seat. Awake registers a
 * ChatMediator with the Gate. Start wires the buttons and hides the panel. A sent message goes out
 * as notification 170 and also replaces one preset button in a rotating slot. Once a game is
 * running, the panel closes itself after sending.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class ChatView : MonoBehaviour
{

    public Button btn_send;
    public Button btn_emoticon;
    public Button btn_rs;
    public Button btn_close;

    public InputField input_chat;
    public Text txt_chat_content;
    public Text txtSingleChat;
    public ScrollRect scr;
    public PlayerViewBase[] player_views;
    public PlayerViewBase banker;

    /// <summary>
    /// Next preset slot to overwrite. It cycles from 0 to template_chats.Length - 1.
    /// </summary>
    private int index_template_chat;
    private string[] template_chats = new string[] {
        "Nhanh đi, nghĩ lâu vậy?"
        , "Tạm biệt em!?"
        , "Thua đi cưng."
        , "Nhanh lên pa!"
        , "Nhanh lên! nhanh lên!"
        , "Hết thấy đường rồi à?"
        , "Cho chết! hihi"
        , "Sợ rồi à?"
    };

    /// <summary>
    /// Paired by index with template_chats. It needs at least as many entries as template_chats,
    /// because AddMessageToListTemplateChat uses the same slot for both arrays.
    /// </summary>
    public Button[] btn_template_chats;

    void Awake()
    {
        // luôn hiển thị trên cùng
        Utility.ChangeFrontInObject(gameObject);
        MVC.entrance.gate.Gate.instance.registerMediator(new ChatMediator(this));
    }

    // Use this for initialization
    void Start()
    {

        btn_send.onClick.AddListener(() =>
        {
            OnSendChat();
        });
        btn_close.onClick.AddListener(() =>
        {
            Close();
        });
        // The panel starts hidden, after its listeners are attached.
        Close();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        MVC.entrance.gate.Gate.instance.removeMediator(16);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends whatever label the button shows now. That label may be an earlier message written into
    /// it by AddMessageToListTemplateChat.
    /// </summary>
    public void OnSendTemplateChat(Button button)
    {
        input_chat.text = button.GetComponentInChildren<Text>().text;
        OnSendChat();
    }

    public void OnSendChat()
    {
        // Empty input sends nothing but still reaches the close check below.
        if (!input_chat.text.Equals(string.Empty))
        {
            MVC.entrance.gate.Gate.instance.sendNotification(170, input_chat.text);
            // Must run before the input is cleared, because it reads input_chat.text.
            AddMessageToListTemplateChat();
            input_chat.text = string.Empty;
        }

        // Outside a game (GAME is NONE), the panel stays open after sending.
        if (Singleton<GameManager>.Instance.GAME != EGameId.NONE)
        {
            Close();
        }
    }

    /// <summary>
    /// Nếu không có trong danh sách template thì thêm
    /// </summary>
    private void AddMessageToListTemplateChat() {
        // Linear search: i ends at Length only when no preset matches exactly, so a duplicate
        // message leaves the presets and buttons unchanged. Example: with index_template_chat at
        // 7, a new message overwrites slot 7 and its button label, then the index wraps to 0.
        int i = 0;
        for (; i < template_chats.Length; i++)
        {
            if (template_chats[i].Equals(input_chat.text))
            {
                break;
            }
        }

        if (i == template_chats.Length)
        {
            template_chats[index_template_chat] = input_chat.text;
            btn_template_chats[index_template_chat].GetComponentInChildren<Text>().text = input_chat.text;
            index_template_chat++;
            if (index_template_chat == template_chats.Length)
            {
                index_template_chat = 0;
            }
        }
    }
    
    public void OnReciveChat(string name, string nd_chat, Color _color)
    {
        printUserMessage(name, nd_chat, _color);

        OnShowOneChat(name, nd_chat, _color);
    }

    private void printSystemMessage(string message)
    {
        txt_chat_content.text += "<color=#808080ff>" + message + "</color>\n";
        scr.normalizedPosition = new Vector2(0f, 0f);
    }

    private void printUserMessage(string name, string message, Color _txtColor)
    {
        // Opaque black text is replaced with white before formatting.
        if (ColorUtility.ToHtmlStringRGBA(_txtColor).Equals("000000FF")) {
            // k cho là mau đen
            ColorUtility.TryParseHtmlString("#FFFFFF", out _txtColor);
        }

        // The sender's name gets one colour for the local user and another for other players. The
        // message body keeps the given colour.
        if (!name.Equals(Singleton<GameManager>.Instance.userInfo.username))
        {
            txt_chat_content.text += "<color=#FFC900FF>" + name + ":</color> <color=#" + ColorUtility.ToHtmlStringRGBA(_txtColor) + ">" + message + "</color> \n";
        }
        else
        {
            txt_chat_content.text += "<color=#00FF0063>" + name + ":</color> <color=#" + ColorUtility.ToHtmlStringRGBA(_txtColor) + ">" + message + "</color>  \n";
        }
        // A normalizedPosition of (0,0) scrolls the log to the bottom, so the newest line is
        // visible.
        scr.normalizedPosition = new Vector2(0f, 0f);
    }
    
    /// <summary>
    /// Hiển thị 1 tin nhắn
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ndChat"></param>
    /// <param name="_color"></param>
    public void OnShowOneChat(string name, string ndChat, Color _color)
    {
        // The single-line text is replaced, not appended, so it shows only the latest message.
        if (txtSingleChat != null)
        {
            if (!name.Equals(Singleton<GameManager>.Instance.userInfo.username))
            {
                txtSingleChat.text = "<b>" + "<color=#FFC900FF>" + name + ":</color> " + ndChat + "</b>" + "\n";
            }
            else
            {
                txtSingleChat.text = "<b>" + "<color=#00FF0063>" + name + ":</color> " + ndChat + "</b>" + "\n";
            }
        }

        if (player_views.Length > 0)
        {
            // Every seat whose player's username equals the sender shows the bubble. Seats with no
            // player are skipped.
            foreach (var item in player_views)
            {
                if (item.player != null && item.player.playerInfo.username.Equals(name)) item.ShowChat(ndChat, _color);
            }
        }
        if (banker != null && banker.player != null && banker.player.playerInfo.username.Equals(name))
        {
            banker.ShowChat(ndChat, _color);
        }
        scr.normalizedPosition = new Vector2(0f, 0f);
    }
}
