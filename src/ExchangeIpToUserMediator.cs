/*
 * Connects the ExchangeIpToUser view to its manager through Gate notifications under mediator id
 * 38, which is the id the view removes on destroy. 321 triggers the fee request, 320 passes the
 * returned table to ShowFee, and 323 refreshes the form after a transfer.
 */
using System.Collections;
using System.Collections.Generic;
using MVC.interfaces;
using UnityEngine;
public class ExchangeIpToUserMediator : MVC.entrance.gate.ViewMediator
{
    public ExchangeIpToUserMediator(ExchangeIpToUser view, uint id = 38) : base(id, view)
    { }
    public override System.Collections.Generic.IList<uint> listReferNotification()
    {
        return new System.Collections.Generic.List<uint>()
        {
           321, 320, 
           322,323
        };
    }

    public override void handleNotification(MVC.interfaces.INotification notification)
    {
        // Nothing is handled once the view is gone.
        var mView = (_viewComponent as ExchangeIpToUser);
        if (mView != null)
        {
            switch (notification.notifyId)
            {
                case 321:
                    ExchangeIpToUserManager.Instance.GetFee();
                    break;
                case 320:
                    mView.ShowFee((Hashtable)notification.body);
                    break;
                case 307:
                    ExchangeIpToXuManager.Instance.SendExchangeIpToXu((long)notification.body);
                    break;
                case 323:
                    mView.RefreshData();
                    break;

            }
        }
    }

}
