/*
 * Connects MessageView to MessageManager through Gate notifications. Requests (the _BACKGROUND
 * ids, MAIL_SEND and MAIL_DETAIL) go to the manager, and the matching results go back to the view.
 * Each case casts the notification body to the type its sender used, so every sender and this
 * switch must agree on that type.
 */
using System.Collections;
using System.Collections.Generic;
using MVC.entrance.gate;
using MVC.interfaces;
using UnityEngine;

public class MessageMediator : ViewMediator
{
    /// <summary>
    /// The default id 21 is the same id MessageView passes to removeMediator on destroy, so the two
    /// must stay equal.
    /// </summary>
    public MessageMediator(MessageView view, uint id = 21)
        : base(id, view)
    {

    }

    /**
     * Liệt kê ra tất cả các Notification mà Mediator này lắng nghe
     **/
    public override IList<uint> listReferNotification()
    {
        return new List<uint>()
            {
                NotifyId.MAIL_ON_BACKGROUND,
                NotifyId.MAIL_ON_GET_ALL,
                NotifyId.MAIL_OUT_BACKGROUND,
                NotifyId.MAIL_OUT_MESSAGE_RESULT,
                NotifyId.MAIL_SEND,
                NotifyId.MAIL_SEND_RESULT,
                NotifyId.MAIL_DETAIL,
                NotifyId.MAIL_DETAIL_RESULT,
                NotifyId.MAIL_SHOW_DETAIL,
                NotifyId.MAIL_DELETE
            };
    }

    /**
     * Xử lý các Notification từ hệ thống
     **/
    public override void handleNotification(INotification notification)
    {
        // If the view component is not a MessageView, every notification is ignored.
        MessageView view = _viewComponent as MessageView;
        if (view != null)
        {
            switch (notification.notifyId)
            {
                case NotifyId.MAIL_ON_BACKGROUND:
                    MessageManager.Instance.GetOnMessage();
                    break;
                case NotifyId.MAIL_ON_GET_ALL:
                    view.SetAllOnMessage((ArrayList)notification.body);
                    break;
                case NotifyId.MAIL_OUT_BACKGROUND:
                    MessageManager.Instance.GetOutMessage();
                    break;
                case NotifyId.MAIL_OUT_MESSAGE_RESULT:
                    view.SetAllOutMessage((ArrayList)notification.body);
                    break;
                case NotifyId.MAIL_SEND:
                    // The array order is from, to, subject, body, as MessageView.SendMessage
                    // builds it.
                    string[] arr = (string[])notification.body;
                    MessageManager.Instance.SendMessage(arr[0], arr[1], arr[2], arr[3]);
                    break;
                case NotifyId.MAIL_SEND_RESULT:
                    view.ShowResultSendMessage((bool)notification.body);
                    break;
                // MAIL_DETAIL carries only a msgid. The fetched model comes back as
                // MAIL_DETAIL_RESULT, and the row then sends MAIL_SHOW_DETAIL with the model and
                // the displayed name.
                case NotifyId.MAIL_DETAIL:
                    MessageManager.Instance.GetMessageDetail((string)notification.body);
                    break;
                case NotifyId.MAIL_DETAIL_RESULT:
                    view.ShowDetailMessage((MessageModel)notification.body);
                    break;
                case NotifyId.MAIL_SHOW_DETAIL:
                    object[] objs = (object[])notification.body;
                    view.ShowDetailMessage((MessageModel)objs[0], (string)objs[1]);
                    break;
                // This only asks the view to confirm; the row is removed later, when the confirm
                // dialog answers.
                case NotifyId.MAIL_DELETE:
                    view.DelleteOnMessage((string)notification.body);
                    break;
                default:
                    break;
            }
        }
    }

}
