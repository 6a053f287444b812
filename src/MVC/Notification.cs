/*
 * An immutable id-and-body pair that Gate delivers to every interested mediator.
 */
using MVC.interfaces;

namespace MVC.message
{
    public class Notification : INotification
    {
        public uint notifyId { get; private set; }
        public object body { get; private set; }

        public Notification(uint notifyId, object body)
        {
            this.notifyId = notifyId;
            this.body = body;
        }
    }
}
