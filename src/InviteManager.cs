/*
 * Holds the invite candidates stored by SetData and broadcasts them as notification 45 when
 * GetDataInvite is called.
 */
using UnityEngine;

public class InviteManager : ManagerSingleton<InviteManager>
{
    public PlayerModel[] inviteModel
    {
        get; set;
    }

    public void SetData(PlayerModel[] model)
    {
        inviteModel = model;
    }

    public void GetDataInvite()
    {
        MVC.entrance.gate.Gate.instance.sendNotification(45, inviteModel);
    }
}
