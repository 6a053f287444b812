/*
 * Links the chat view to the socket. Notification 170 sends its body as chat text with command
 * chat, and 171 passes a received username and text to the view in white. Both do nothing once the
 * view is gone.
 */
using System.Collections;
using System.Collections.Generic;
using MVC.interfaces;
using UnityEngine;

public class ChatMediator : MVC.entrance.gate.ViewMediator
{
    public ChatMediator(ChatView view, uint id = 16) : base(id, view)
    { }
    public override System.Collections.Generic.IList<uint> listReferNotification()
    {
        return new System.Collections.Generic.List<uint>()
        {
           170, 171
        };
    }

    public override void handleNotification(MVC.interfaces.INotification notification)
    {
        // The cast gives null for any other view type, and then the notification is ignored.
        var mView = (_viewComponent as ChatView);
        if (mView != null)
        {
            switch (notification.notifyId)
            {
                case 170:
                    NetworkEngine.SendExtentionRequest("chat", new Hashtable() { { "text", notification.body } });
                    break;
                case 171:
                    Hashtable chat = (Hashtable)notification.body;
                    mView.OnReciveChat(chat["username"].ToString(), chat["text"].ToString(), Color.white);
                    break;
            }
        }
    }
}
