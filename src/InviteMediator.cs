/*
 * Bridges InviteView and InviteManager under mediator id 11. Notification 46 asks the manager for
 * the stored candidates, and the resulting 45 passes the PlayerModel array to ShowData.
 */
using System.Collections.Generic;
using MVC.interfaces;
using UnityEngine;

public class InviteMediator : MVC.entrance.gate.ViewMediator
{
    public InviteMediator(InviteView view, uint id = 11) : base(id, view)
    { }
    public override System.Collections.Generic.IList<uint> listReferNotification()
    {
        return new System.Collections.Generic.List<uint>()
        {
           45,46
        };
    }

    public override void handleNotification(MVC.interfaces.INotification notification)
    {
        // Notifications that arrive after the view is destroyed are ignored.
        var mView = (_viewComponent as InviteView);
        if (mView != null)
        {
            switch (notification.notifyId)
            {
                case 46:
                    InviteManager.Instance.GetDataInvite();
                    break;
                case 45:
                    mView.ShowData((PlayerModel[])notification.body);
                    break;
            }
        }
    }

}
