/*
 * Base for mediators: the id under which Gate registers it, the view it drives, the ids it listens
 * to and its handler.
 */
using System.Collections.Generic;
using MVC.interfaces;

namespace MVC.entrance.gate
{
    public abstract class ViewMediator
    {
        public uint id;
        protected object _viewComponent;

        public ViewMediator(uint id, object viewComponent)
        {
            this.id = id;
            _viewComponent = viewComponent;
        }

        public abstract IList<uint> listReferNotification();

        public abstract void handleNotification(INotification notification);
    }
}
