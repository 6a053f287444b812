/*
 * A seat view that holds its player's info and forwards chat text and colour to its
 * PlayerChatView.
 */
using UnityEngine;

public class PlayerViewBase : MonoBehaviour
{
    public class Player
    {
        public GameManager.UserInfo playerInfo;
    }

    public Player player;
    public PlayerChatView playerChat;

    public void ShowChat(string ndChat, Color _color)
    {
        playerChat.ShowPlayerChat(ndChat, _color);
    }
}
