/*
 * Links the create-room popup to LobbyCreateMangager and the game server under mediator id 31. 127
 * asks the manager for the options, 126 unpacks them into ShowData, and 35 turns the view's array
 * into a "create_room" extension request.
 */
using System.Collections.Generic;
using MVC.interfaces;
using UnityEngine;
public class LobbyCreateMediator : MVC.entrance.gate.ViewMediator
{
    public LobbyCreateMediator(LobbyCreateView view, uint id = 31) : base(id, view)
    { }
    public override System.Collections.Generic.IList<uint> listReferNotification()
    {
        return new System.Collections.Generic.List<uint>()
        {
           126,
           127,
           35
        };
    }

    public override void handleNotification(MVC.interfaces.INotification notification)
    {
        var mView = (_viewComponent as LobbyCreateView);
        if (mView != null)
        {
            switch (notification.notifyId)
            {
                case 126:
                    // Unboxing needs exact types: element 0 a long[], element 1 an int and element
                    // 2 a byte, as packed by LobbyCreateMangager.GetData.
                    object[] o = (object[])notification.body;
                    mView.ShowData((long[])o[0], (int)o[1], (byte)o[2]);
                    break;
                case 127:
                    
                    LobbyCreateMangager.Instance.GetData();
                    break;
                case 35:
                    object[] r = (object[])notification.body;
                    // The array order must match OnCreateRoom: game id, name, password, bet, max
                    // users, type.
                    NetworkEngine.SendExtentionRequest("create_room", new System.Collections.Hashtable() { { "gameId", r[0] }, { "name", r[1] }, { "password", r[2] }, { "bet", r[3] }, { "maxUser", r[4] }, { "type", r[5] } });
                    break;
            }
        }
    }

}
