/*
 * Connects the ExchangeIpToXu view to ExchangeIpToXuManager under mediator id 37, which is the id
 * the view removes on destroy. 308 requests the rate, 309 hands it to SetValue, 307 sends the
 * conversion for the boxed amount, and 324 refreshes the view.
 */
using System.Collections.Generic;
using MVC.interfaces;
using UnityEngine;
public class ExchangeIpToXuMediator : MVC.entrance.gate.ViewMediator
{
    public ExchangeIpToXuMediator(ExchangeIpToXu view, uint id = 37) : base(id, view)
    { }
    public override System.Collections.Generic.IList<uint> listReferNotification()
    {
        return new System.Collections.Generic.List<uint>()
        {
           308, 309,
           307,324
        };
    }

    public override void handleNotification(MVC.interfaces.INotification notification)
    {
        var mView = (_viewComponent as ExchangeIpToXu);
        if (mView != null)
        {
            switch (notification.notifyId)
            {
                case 308:
                    ExchangeIpToXuManager.Instance.GetRate();
                    break;
                case 309:
                    // Bodies are unboxed directly, so 309 must carry a float and 307 a long.
                    mView.SetValue((float)notification.body);
                    break;
                case 307:
                    ExchangeIpToXuManager.Instance.SendExchangeIpToXu((long)notification.body);
                    break;
                case 324:
                    mView.RefreshData();
                    break;
                    
            }
        }
    }
}
