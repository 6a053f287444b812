/*
 * Keeps the room-creation options and sends them as notification 126 in an object array: bet list,
 * max users, game id. Nothing is sent until SetData has supplied a bet list.
 */
using UnityEngine;

public class LobbyCreateMangager : ManagerSingleton<LobbyCreateMangager>
{
    public long[] lstBet { get; set; }
    public int maxUser { get; set; }
    public byte gameId { get; set; }
    public void SetData(long[] _lstBet, int _maxUser, int _gameId)
    {
        lstBet = _lstBet;
        maxUser = _maxUser;
        gameId = byte.Parse(_gameId.ToString());
    }

    public void GetData()
    {
        if(lstBet != null)
            MVC.entrance.gate.Gate.instance.sendNotification(126, new object[] { this.lstBet, this.maxUser, this.gameId });
    }
}
