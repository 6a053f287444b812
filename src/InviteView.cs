/*
 * Shows a selectable list of players and sends an invite for the selected ones. Awake registers
 * the mediator before sending notification 46, so the mediator is listening for that request and
 * for the 45 that comes back. ShowData then builds one InviteItem per player. OnInvite gathers the
 * usernames of the selected rows, sends them in an InviteAction and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class InviteView : MonoBehaviour
{
    public GameObject grid;
    public GameObject itemInvite;
    public List<InviteItem> lstUserinvite;

    public Button btnExit;
    public Button btnInvite;
    private List<string> userSelect = new List<string>();
    // Use this for initialization
    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);

        MVC.entrance.gate.Gate.instance.registerMediator(new InviteMediator(this));
        btnExit.onClick.AddListener(() =>
        {
            CloseInvite();
        });
        btnInvite.onClick.AddListener(() =>
        {
            OnInvite();
        });
        MVC.entrance.gate.Gate.instance.sendNotification(46);
    }

    public void OnInvite()
    {
        for (int i = 0; i < lstUserinvite.Count; i++)
        {
            if (lstUserinvite[i].isSelect)
            {
                // The username is read from the row's label text.
                userSelect.Add(lstUserinvite[i].txtUserName.text);
            }
        }

        NetworkEngine.SendExtentionRequest(new InviteAction(userSelect.ToArray()));
        CloseInvite();
    }

    public void CloseInvite()
    {
        UIManager.Instance.closeWindow("ui_invite");
    }

    void OnDestroy()
    {
        MVC.entrance.gate.Gate.instance.removeMediator(11);

    }

    public void ShowData(PlayerModel[] model)
    {
        foreach (var item in model)
        {
            GameObject obj = GameObject.Instantiate(itemInvite);
            obj.transform.SetParent(grid.transform);
            // Reset to unit scale after reparenting under the grid.
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.GetComponent<InviteItem>().SetData(item.userName, item.money, item.avatar);
            lstUserinvite.Add(obj.GetComponent<InviteItem>());
        }
    }
}
