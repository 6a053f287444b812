/*
 * Represents one row in the mail list. SetData fills the texts from a MessageModel and keeps that
 * model. A click on the row sends its msgid as a detail request, and a click on its delete button
 * sends it as a delete request. MessageView sets isOn before SetData, because isOn decides whether
 * the sender or the recipient name is shown.
 */
using UnityEngine;
using MVC.entrance.gate;
using UnityEngine.UI;
using MVC.config;

public class MessageItem : MonoBehaviour
{
    public Text txtUserName;
    public Text txtTitle;
    public Text txtDate;
    public Text txtContent;
    public Text txtIndex;

    public Button btnXoa;
    public GameObject contentMessage;

    public Sprite sprNormal;
    public Sprite sprShowDetail;
    public MessageModel messageModel;
    public bool isOn = false;
    public bool isNew = false;

    public MessageView view;
    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Gate.instance.sendNotification(NotifyId.MAIL_DETAIL, messageModel.msgid);
        });

        if (btnXoa != null)
        {
            btnXoa.onClick.AddListener(() =>
            {
                Gate.instance.sendNotification(NotifyId.MAIL_DELETE, messageModel.msgid);
            });
        }
    }

    void Update()
    {
    }

    public void ShowMessageDetail()
    {
        // Sends the model with the displayed name; the mediator routes this to the two-argument
        // MessageView.ShowDetailMessage, which opens the reading panel.
        Gate.instance.sendNotification(NotifyId.MAIL_SHOW_DETAIL, new object[] { messageModel, txtUserName.text });
    }

    public void SetData(MessageModel model, int index)
    {
        if (isOn)
        {
            txtUserName.text = model.from;
        }
        else
        {
            txtUserName.text = model.to;
            btnXoa.gameObject.SetActive(false);
        }
        txtDate.text = model.created_time.ToString();
        txtTitle.text = model.subject;

        // An unread row with no recipient gets a yellow name and stays unread; every other row is
        // marked read on the model itself.
        if (!model.isRead && string.IsNullOrEmpty(model.to))
        {
            txtUserName.color = Color.yellow;
            model.isRead = false;
        }
        else
        {
            model.isRead = true;
        }

        messageModel = model;

        if (!string.IsNullOrEmpty(model.body))
        {
            txtContent.text = model.body;
        }
        if (txtIndex != null)
        {
            txtIndex.text = index + string.Empty;
        }
        // Odd indexes make the background transparent, so rows 1, 3, 5 look different from rows 2
        // and 4; index 0, used when refreshing a row, leaves the background alone.
        if (index % 2 == 1)
        {
            Image img = GetComponent<Image>();
            Color c = img.color;
            c.a = 0;
            img.color = c;
        }
    }
}
