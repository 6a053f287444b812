/*
 * Drives the mail popup, which has four panels in ui (inbox 0, sent 1, compose 2, support 3) plus
 * a reading panel, objContentMessage. Tab buttons call SetPanel and send Gate requests;
 * MessageMediator passes them to MessageManager and hands the results back to SetAllOnMessage,
 * SetAllOutMessage, ShowDetailMessage and ShowResultSendMessage. Inbox rows live in
 * MessageManager.listOnMessage and sent rows in listOutMessage, both keyed by msgid. The raw inbox
 * list is also stored in PlayerPrefs for each user and merged with every server reply, so cached
 * messages stay listed beside new ones.
 */
using System;
using UnityEngine;
using System.Collections;
using MVC.entrance.gate;
using UnityEngine.UI;
using MVC.message;
using System.Collections.Generic;

public class MessageView : PopupBase
{
    public override string uiName { get { return "ui_mail"; } }

    public Button panelThuDen;
    public Button panelThuDi;
    public Button panelGuiThu;
    public Button btnSend;
    public Button btnSearchFriend;
    public Button panelHotro;

    public Button btnHuongDan;

    public Button btnTraloi;

    public Button btnXoa;

    public Button btnQuayLai;

    public Button btnEmailHoTro;
    public GameObject objAllOnGoingMessage;
    public GameObject objAllOutGoingMessage;
    public GameObject messageItemPrefab;

    /// <summary>
    /// Highlight object that SetPanel moves under the chosen tab button.
    /// </summary>
    public GameObject currentButton;
    public GameObject loading;

    public GameObject objContentMessage;

    /// <summary>
    /// Holds the panel that was visible when the reading panel opened; the back button shows it
    /// again.
    /// </summary>
    public GameObject currentUI;

    public Text txtUser;
    public Text txtTitle;
    public Text txtContent;
    public Text txtDate;

    public InputField input_to_user;
    public InputField input_subject;
    public InputField input_content;

    /// <summary>
    /// Panel indexes follow the show_ui values passed to SetPanel: 0 inbox, 1 sent, 2 compose, 3
    /// support.
    /// </summary>
    public GameObject[] ui;
    public Hashtable listOutMessage;

    public Text txtPhone;
    public Text txtFanpage;
    public Button btnSendToAdmin;
    public Button btnGo;
    public InputField inputTieuDe;
    public InputField inputNoiDung;

    /// <summary>
    /// Raw inbox entries, server ones first and cached ones after, in the same form that is saved
    /// to PlayerPrefs; it stays null until SetAllOnMessage runs.
    /// </summary>
    private ArrayList arrOnMessage;
    /// <summary>
    /// When this is set before Start, the inbox is not requested on open.
    /// </summary>
    public bool not_load_message = false;

    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);
        Gate.instance.registerMediator(new MessageMediator(this));
    }
    public override void Start()
    {
        base.Start();
        panelThuDen.onClick.AddListener(() =>
        {
            GetOnMessage();
        });
        panelThuDi.onClick.AddListener(() =>
        {
            GetSentMessage();

        });
        panelGuiThu.onClick.AddListener(() =>
        {
            ShowUiGuiThu(String.Empty, String.Empty, String.Empty);
        });
        panelHotro.onClick.AddListener(() =>
        {
            ShowHoTro();
        });

        // Gửi thư
        btnSend.onClick.AddListener(() =>
        {
            SendMessage();
        });

        btnSearchFriend.onClick.AddListener(() =>
        {
            UIManager.Instance.openWindow("ui_buddy");
        });
        // The shared inbox table is reset before the first request, so the singleton starts empty
        // for this popup.
        ManagerSingleton<MessageManager>.Instance.listOnMessage = new Hashtable();
        listOutMessage = new Hashtable();

        // Lấy dữ liệu
        if (!not_load_message)
        {
            GetOnMessage();
        }

        // Delete confirmations arrive through this event; OnDestroy removes the handler again.
        ManagerSingleton<EventDispatcher>.Instance.EventDialogConfirm += OnDeleteConfirmMessage;

        // Spins the loading icon without end, turning 360 degrees around z on each loop.
        iTween.RotateBy(loading, iTween.Hash("z", 360, "speed", 20f, "looptype", "loop"));
        btnQuayLai.onClick.AddListener(() =>
        {
            objContentMessage.SetActive(false);
            currentUI.SetActive(true);
        });

        txtFanpage.text = Singleton<GameManager>.Instance.contact.fb_page;
        txtPhone.text = Singleton<GameManager>.Instance.contact.mobile;
        btnGo.onClick.AddListener(() =>
        {
            Application.OpenURL(Singleton<GameManager>.Instance.contact.fb_page);
        });

        btnSendToAdmin.onClick.AddListener(() =>
        {
            OnClickSendFeedBack();
        });

        Utility.ShowDebugLog(!Singleton<GameManager>.Instance.afb);

        // The support email button is hidden when GameManager's afb flag is set.
        btnEmailHoTro.gameObject.SetActive(!Singleton<GameManager>.Instance.afb);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Saves the merged inbox under a per-user key so the next open can show it from the cache;
        // this is skipped if no inbox result has arrived or no user is set.
        if (arrOnMessage != null && Singleton<GameManager>.Instance.userInfo != null)
        {
            PlayerPrefs.SetString(Fields.Cache.ONGOING_MESSAGE + Singleton<GameManager>.Instance.userInfo.username, JSON.JsonEncode(arrOnMessage));
        }
        Gate.instance.sendNotification(NotifyId.REQUEST_COUNTER_MSG);
        Gate.instance.removeMediator(21u);

        ManagerSingleton<EventDispatcher>.Instance.EventDialogConfirm -= OnDeleteConfirmMessage;
    }

    private void GetOnMessage()
    {
        // Switches to the inbox tab at once and then asks for the list; the rows are replaced when
        // MAIL_ON_GET_ALL arrives.
        SetPanel(panelThuDen, 0);
        Gate.instance.sendNotification(NotifyId.MAIL_ON_BACKGROUND);
    }
    private void GetSentMessage()
    {
        SetPanel(panelThuDi, 1);
        Gate.instance.sendNotification(NotifyId.MAIL_OUT_BACKGROUND);
    }

    private void DeleteMessage()
    {

    }

    private void SetPanel(Button parent, int show_ui)
    {
        // SetParent keeps the world position, so x is then reset to 0 to line the highlight up
        // under its new parent while y stays as it was.
        currentButton.transform.SetParent(parent.transform);

        // The highlight shows the same label as the chosen tab, read from that tab's child named
        // "Text".
        var text = parent.transform.FindChild("Text").GetComponent<Text>().text;
        currentButton.transform.FindChild("Text").GetComponent<Text>().text = text;
     
        currentButton.transform.localPosition = new Vector3(0, currentButton.transform.localPosition.y, 0);

        for (int i = 0; i < ui.Length; i++)
        {
            if (i == show_ui)
            {
                ui[i].SetActive(true);
            }
            else
            {
                ui[i].SetActive(false);
            }
        }
        // Changing tabs always closes any open reading panel.
        objContentMessage.SetActive(false);
    }

    private void SendMessage()
    {
        string[] message = new string[4];

        // The checks run in this order and only the first failure is shown; sending to one's own
        // username is refused.
        if (String.IsNullOrEmpty(input_to_user.text))
        {
            UIManager.Instance.ShowMessage("Hãy nhập tên người nhận!");
        }
        else if (String.IsNullOrEmpty(input_subject.text))
        {
            UIManager.Instance.ShowMessage("Hãy nhập tiêu đề thư!");
        }
        else if (String.IsNullOrEmpty(input_content.text))
        {
            UIManager.Instance.ShowMessage("Hãy nhập nội dung thư!");
        }
        else if (input_to_user.text.Equals(Singleton<GameManager>.Instance.userInfo.username))
        {
            UIManager.Instance.ShowMessage("Không thể gửi thư cho chính mình!");
        }
        else
        {
            message[0] = Singleton<GameManager>.Instance.userInfo.username;
            message[1] = input_to_user.text;
            message[2] = input_subject.text;
            message[3] = input_content.text;
            Gate.instance.sendNotification(NotifyId.MAIL_SEND, message);
        }

    }

    public void ShowUiGuiThu(string username, string subject, string content)
    {
        // Empty arguments leave a field as it is. Opening compose from the tab therefore keeps any
        // draft, and a reply fills in only the recipient.
        if (!String.Empty.Equals(username))
        {
            input_to_user.text = username;
        }
        if (!String.Empty.Equals(subject))
        {
            input_subject.text = subject;
        }
        if (!String.Empty.Equals(content))
        {
            input_content.text = content;
        }

        loading.SetActive(false);
        btnSend.gameObject.SetActive(true);
        SetPanel(panelGuiThu, 2);
    }

    public void ShowDetailMessage(MessageModel messageModel)
    {
        // Called with the fetched detail. It refreshes the matching row from the full model, and
        // the row then sends MAIL_SHOW_DETAIL back to the two-argument overload, which opens the
        // reading panel. Inbox rows are checked first.
        if (ManagerSingleton<MessageManager>.Instance.listOnMessage.ContainsKey(messageModel.msgid))
        {
            MessageItem msg = (MessageItem)ManagerSingleton<MessageManager>.Instance.listOnMessage[messageModel.msgid];
            // Index 0 is even, so the row's background alpha is left unchanged.
            msg.SetData(messageModel, 0);
            msg.ShowMessageDetail();
            msg.messageModel.isRead = true;

            // Marks the raw entry as read so the next load from cache passes isRead to the row; an
            // entry that already has the key keeps its value.
            foreach (Hashtable h in arrOnMessage)
            {
                if (h.ContainsKey("msgid") && messageModel.msgid.Equals(h["msgid"].ToString()))
                {
                    if (!h.Contains("isRead"))
                    {
                        h.Add("isRead", true);
                    }
                    break;
                }
            }

            // Saved right away instead of waiting for OnDestroy.
            PlayerPrefs.SetString(Fields.Cache.ONGOING_MESSAGE + Singleton<GameManager>.Instance.userInfo.username, JSON.JsonEncode(arrOnMessage));
        }
        else if (listOutMessage.ContainsKey(messageModel.msgid))
        {
            // Sent rows are refreshed the same way, but nothing is cached for them.
            MessageItem msg = (MessageItem)listOutMessage[messageModel.msgid];
            msg.SetData(messageModel, 0);
            msg.ShowMessageDetail();
            msg.messageModel.isRead = true;
        }
    }

    public void ShowResultSendMessage(bool isDone)
    {
        // On success the form is cleared and the sent tab is reloaded.
        if (isDone)
        {
            input_to_user.text = String.Empty;
            input_subject.text = String.Empty;
            input_content.text = String.Empty;
            GetSentMessage();
        }
        else
        {
            UIManager.Instance.ShowMessage("Gửi thất bại!");
        }
    }

    void addMessageItem(ArrayList messages, bool isOnMessage, GameObject allMessage, Hashtable listMessage, bool isNew)
    {
        // Builds one row for each raw entry, numbered from 1 within this call, and adds it to
        // listMessage by msgid. An entry without isRead counts as unread. Hashtable.Add throws on
        // a msgid already in listMessage, so ids must not repeat across calls that fill the same
        // table.
        int index = 0;
        foreach (Hashtable msg in messages)
        {
            index++;

            MessageModel mail = new MessageModel();
            mail.created_time = Utility.Convert.StringToTime(msg["created_time"].ToString(), "vi-VN");
            if (msg.ContainsKey("to"))
            {
                mail.to = msg["to"].ToString();
            }
            if (msg.ContainsKey("from"))
            {
                mail.from = msg["from"].ToString();
            }
            mail.msgid = msg["msgid"].ToString();
            mail.subject = msg["subject"].ToString();
            if (msg.ContainsKey("isRead"))
            {
                mail.isRead = (bool)msg["isRead"];
            }
            else
            {
                mail.isRead = false;
            }

            GameObject item = Instantiate(messageItemPrefab);

            MessageItem msgItem = item.GetComponent<MessageItem>();
            msgItem.isOn = isOnMessage;
            msgItem.view = this;
            msgItem.isNew = isNew;
            msgItem.SetData(mail, index);
            item.transform.SetParent(allMessage.transform);
            // Scale is reset after parenting, because SetParent keeps the world scale.
            item.transform.localScale = new Vector3(1, 1, 1);

            listMessage.Add(mail.msgid, msgItem);
        }
    }

    public void SetAllOnMessage(ArrayList messages)
    {
        loading.SetActive(false);
        // Rebuilds the inbox: old rows are destroyed, server messages are added as new, then
        // cached ones, and the server entries plus the cached entries are saved as the new cache.
        // Example: 2 messages from the server and 3 cached give rows numbered 1, 2 and then 1, 2,
        // 3, and a cache of 5 entries with the server ones first.
        string cache = PlayerPrefs.GetString(Fields.Cache.ONGOING_MESSAGE + Singleton<GameManager>.Instance.userInfo.username, string.Empty);

        // Every old row is destroyed before new ones are built, and the table is cleared to match.
        for (int i = objAllOnGoingMessage.transform.childCount - 1; i >= 0; i--)
        {
            GameObject removeItem = objAllOnGoingMessage.transform.GetChild(i).gameObject;
            Destroy(removeItem);
        }

        ManagerSingleton<MessageManager>.Instance.listOnMessage.Clear();
        // A null reply is treated as an empty list, so the cache can still be shown and appended.
        if (messages == null)
        {
            messages = new ArrayList();
        }
        if (messages.Count > 0)
        {
            addMessageItem(messages, true, objAllOnGoingMessage, ManagerSingleton<MessageManager>.Instance.listOnMessage, true);
        }

        // A stored text of "null" counts as no cache.
        if ("null".Equals(cache))
        {
            cache = string.Empty;
        }
        if (!string.IsNullOrEmpty(cache))
        {
            arrOnMessage = (ArrayList)JSON.JsonDecode(cache);
            if (arrOnMessage.Count > 0)
            {
                addMessageItem(arrOnMessage, true, objAllOnGoingMessage, ManagerSingleton<MessageManager>.Instance.listOnMessage, false);
            }
        }

        // The list appended here is the decoded cache or, when there is no cache, whatever
        // arrOnMessage held before.
        if (arrOnMessage != null)
            messages.AddRange(arrOnMessage);

        arrOnMessage = messages;

        // The merged list becomes the cache, so the server messages shown now appear as cached
        // rows, no longer marked new, on the next load.
        PlayerPrefs.SetString(Fields.Cache.ONGOING_MESSAGE + Singleton<GameManager>.Instance.userInfo.username, JSON.JsonEncode(messages));
        Utility.ShowDebugLog(JSON.JsonEncode(messages));
    }

    public void SetAllOutMessage(ArrayList messages)
    {
        // A null or empty sent list leaves the current sent rows in place.
        if (messages != null && messages.Count > 0)
        {
            for (int i = objAllOutGoingMessage.transform.childCount - 1; i >= 0; i--)
            {
                GameObject removeItem = objAllOutGoingMessage.transform.GetChild(i).gameObject;
                Destroy(removeItem);
            }
            listOutMessage.Clear();
            addMessageItem(messages, false, objAllOutGoingMessage, listOutMessage, false);
        }
    }

    public void DelleteOnMessage(string msgid)
    {
        // The id is kept in MessageManager until the dialog answers, because the confirm event
        // carries only the dialog type.
        ManagerSingleton<MessageManager>.Instance.deleteMsgId = msgid;
        UIManager.Instance.ShowConfirm(eDialogSureType.eXoaMail, "Bạn có muốn xóa thư này?");

    }

    private void OnDeleteConfirmMessage(eDialogSureType type)
    {
        // The event fires for every confirm dialog, so only the mail-delete type acts here.
        if (type == eDialogSureType.eXoaMail)
        {
            if (ManagerSingleton<MessageManager>.Instance.deleteMsgId != null)
            {
                // The Hashtable indexer returns null for an unknown id, so a missing row skips the
                // rest.
                MessageItem msg = (MessageItem)ManagerSingleton<MessageManager>.Instance.listOnMessage[ManagerSingleton<MessageManager>.Instance.deleteMsgId];

                ManagerSingleton<MessageManager>.Instance.listOnMessage.Remove(ManagerSingleton<MessageManager>.Instance.deleteMsgId);
                if (msg != null)
                {
                    Destroy(msg.gameObject);

                    foreach (Hashtable mail in arrOnMessage)
                    {
                        if (mail.ContainsKey("msgid") && ManagerSingleton<MessageManager>.Instance.deleteMsgId.Equals(mail["msgid"].ToString()))
                        {
                            // Breaking right after the removal stops the foreach from moving on
                            // over a changed list, which would throw.
                            arrOnMessage.Remove(mail);
                            break;
                        }
                    }

                    PlayerPrefs.SetString(Fields.Cache.ONGOING_MESSAGE + Singleton<GameManager>.Instance.userInfo.username, JSON.JsonEncode(arrOnMessage));
                }
            }
        }
    }

    public void ShowDetailMessage(MessageModel messageModel, string username)
    {
        if (messageModel != null)
        {
            // Remembers the visible panel before hiding all of them, so the back button can
            // restore it.
            for (int i = 0; i < ui.Length; i++)
            {
                if (ui[i].activeSelf)
                {
                    currentUI = ui[i];
                }

                ui[i].SetActive(false);
            }
            objContentMessage.SetActive(true);

            txtUser.text = username;
            txtContent.text = messageModel.body;
            txtTitle.text = messageModel.subject;
            txtDate.text = messageModel.created_time.ToString();
            // Old listeners are removed first so a reply goes only to the sender of the message
            // now shown, and not also to every message opened before.
            btnTraloi.onClick.RemoveAllListeners();
            btnTraloi.onClick.AddListener(() =>
            {
                ShowUiGuiThu(username, String.Empty, String.Empty);
            });
        }
    }

    public void ShowHoTro()
    {
        SetPanel(panelHotro, 3);
    }


    private void OnClickSendFeedBack()
    {
        // Both fields must be non-empty; a warning is shown for the first one missing, and no
        // request is sent.
        if (inputTieuDe.text.Length <= 0)
        {
            UIManager.Instance.ShowWarning("Bạn chưa nhập Tiêu Đề thư!");
            return;
        }
        if (inputNoiDung.text.Length <= 0)
        {
            UIManager.Instance.ShowWarning("Bạn chưa nhập nội dung thư!");
            return;
        }
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("username", Singleton<GameManager>.Instance.userInfo.username);
        wwwForm.AddField("subject", inputTieuDe.text);
        wwwForm.AddField("content", inputNoiDung.text);
        wwwForm.AddField("accesstoken", Singleton<GameManager>.Instance.userInfo.accessToken);
        // The waiting overlay opened here is closed at the start of OnAuthentication, on success
        // or failure.
        UIManager.Instance.showWaitting(string.Empty, null);
        ServerWeb.HttpSimpleAuthentication(ServerWeb.URL_SEND_FIELDBACK, wwwForm, OnAuthentication);
    }
    private void OnAuthentication(bool isDone, WWW response, IDictionary json)
    {
        UIManager.Instance.closeWaitting();
        if (isDone)
        {
            if (json.Contains(ServerWeb.STATUS))
            {
                // The status is parsed from its text form. A value of 1 means success and clears
                // the fields; anything else shows the server's MSG or a default text. A status
                // that is not a number makes int.Parse throw.
                int status = int.Parse(string.Empty + json[ServerWeb.STATUS]);
                if (status == 1)
                {
                    UIManager.Instance.ShowMessage("Cảm ơn bạn đã góp ý!");
                    inputTieuDe.text = string.Empty;
                    inputNoiDung.text = string.Empty;
                }
                else
                {
                    var strMsg = "Không thành công";
                    if (json.Contains(ServerWeb.MSG))
                    {
                        strMsg = string.Empty + json[ServerWeb.MSG];
                    }
                    UIManager.Instance.ShowMessage(strMsg);
                    Utility.ShowDebugLog("Error authen:" + strMsg);
                }
            }
        }
        else
        {
            UIManager.Instance.ShowMessage("Kết nối tới máy chủ thất bại!");
        }
    }
}
