/*
 * A single shared registry of mediators, at most one per id. sendNotification wraps an id and body
 * in one Notification and hands it to each registered mediator whose listReferNotification
 * contains that id.
 */
using System.Collections.Generic;
using MVC.interfaces;
using MVC.message;

namespace MVC.entrance.gate
{
    public class Gate
    {
        public static readonly Gate instance = new Gate();

        private List<ViewMediator> mediators = new List<ViewMediator>();

        public void registerMediator(ViewMediator mediator)
        {
            // Registering a second mediator with the same id replaces the first one.
            removeMediator(mediator.id);
            mediators.Add(mediator);
        }

        public void removeMediator(uint id)
        {
            mediators.RemoveAll(m => m.id == id);
        }

        /**
         * Gửi Notification tới mọi Mediator đang lắng nghe nó
         **/
        public void sendNotification(uint notifyId, object body = null)
        {
            INotification notification = new Notification(notifyId, body);
            // Loops over a copy so handlers may register or remove mediators mid-dispatch; the
            // Contains check skips one removed by an earlier handler.
            foreach (ViewMediator mediator in mediators.ToArray())
            {
                if (mediators.Contains(mediator) && mediator.listReferNotification().Contains(notifyId))
                {
                    mediator.handleNotification(notification);
                }
            }
        }
    }
}

// MessageItem imports it; this part of the game puts nothing in it
namespace MVC.config
{
}
