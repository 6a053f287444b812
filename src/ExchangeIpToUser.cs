/*
 * Handles the form for transferring balance to another user, with a fee taken off. Awake registers
 * the mediator, and Start sends notification 321, which leads the manager to fetch the fee.
 * ShowFee then stores the fee and reveals the OK button. Typing an amount recomputes the net
 * amount shown. OK validates the input before handing the transfer to ExchangeIpToUserManager, and
 * its success notification leads to RefreshData clearing the form.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ExchangeIpToUser : MonoBehaviour
{
    public Button btnOk;
    public Text txtIP;
    public Text txtIPAgain;
    public Text lblFee;
    public Text lblDescription;
    /// <summary>
    /// The fee as a fraction of the amount, set by ShowFee. It is 0 until then.
    /// </summary>
    [HideInInspector]
    public float fee;

    public InputField inputUsername;
    public InputField inputAmoutMoney;
    public InputField inputReason;

    /// <summary>
    /// Multiplier from the typed units to balance units. At 1, the typed number is the amount
    /// itself.
    /// </summary>
    private long donviIP = 1;
    private long moneySelect = 0;
    private long moneyNeed = 0;
    void Awake()
    {
        MVC.entrance.gate.Gate.instance.registerMediator(new ExchangeIpToUserMediator(this));
    }

    void OnDestroy()
    {
        MVC.entrance.gate.Gate.instance.removeMediator(38);
    }

    // Use this for initialization
    void Start()
    {
        txtIP.text = Utility.Convert.Chip(Singleton<GameManager>.Instance.userInfo.money);
        btnOk.gameObject.SetActive(false);
        btnOk.onClick.AddListener(() =>
        {
            OnclikOk();
        });

        inputAmoutMoney.onValueChange.AddListener(OnValueInputChange);

        MVC.entrance.gate.Gate.instance.sendNotification(321);
    }

    private void OnValueInputChange(string value)
    {
        try
        {
            // Example: input "5000" with fee 0.02 gives moneySelect 5000 and moneyNeed 5000 -
            // round(100) = 4900. Empty or non-numeric text makes long.Parse throw, and the shown
            // amount resets to 0.
            moneySelect = long.Parse(value) * donviIP;
            moneyNeed = (long)(moneySelect - Math.Round((double)moneySelect * fee));
            txtIPAgain.text = Utility.Convert.Chip(moneyNeed);
        }
        catch (Exception)
        {
            moneySelect = 0;
            txtIPAgain.text = "0";
            Utility.ShowErrorLog("cannot convert empty");
        }

    }

    private void OnClosePupUp()
    {
        UIManager.Instance.closeWindow("ui_exchange_ip_to_xu");
    }

    private void OnclikOk()
    {
        // Checks run in order and stop at the first failure: recipient, positive amount, enough
        // balance, then a multiple of 1000 (4500 is refused, 5000 passes). The gross moneySelect
        // is sent together with the fee.
        if (string.IsNullOrEmpty(inputUsername.text))
        {
            UIManager.Instance.ShowMessage("Username người nhận không được để trống!");
            return;
        }

        if (string.IsNullOrEmpty(inputAmoutMoney.text) || moneySelect <= 0)
        {
            UIManager.Instance.ShowMessage("Hãy nhập số tiền cần chuyển!");
            return;
        }

        if (moneySelect > Singleton<GameManager>.Instance.userInfo.money)
        {
            UIManager.Instance.ShowMessage("Số dư " + Singleton<GameManager>.Instance.sys_info.currentNameIP + " không đủ!");
            return;
        }
        if (moneySelect % 1000 != 0)
        {
            UIManager.Instance.ShowMessage("Số " + Singleton<GameManager>.Instance.sys_info.currentNameIP + " cần chuyển phải là bội số của 1000 (1000 " + Singleton<GameManager>.Instance.sys_info.currentNameIP + ", 10.000 " + Singleton<GameManager>.Instance.sys_info.currentNameIP + ",...)");
            return;
        }
        ExchangeIpToUserManager.Instance.SendExchangeIpToUser(moneySelect, inputUsername.text, inputReason.text, this.fee, "IP");

    }

    public void ShowFee(Hashtable hash)
    {
        if (hash != null)
        {
            float fee = float.Parse(hash["fee"].ToString());
            // Example: a fee of 0.02 displays as 2%. The OK button is enabled only here, so a
            // transfer cannot be submitted before a fee has arrived.
            lblFee.text = "Phí: " + fee * 100 + "%";
            this.fee = fee;

            string description = hash["note"].ToString();
            Utility.ShowDebugLog(description);
            lblDescription.text = Utility.Convert.ChangeTextToCurrentMoney(description);
            btnOk.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Runs after a successful transfer. It reloads the balance and empties all the inputs.
    /// </summary>
    public void RefreshData()
    {
        txtIP.text = Utility.Convert.Chip(Singleton<GameManager>.Instance.userInfo.money);
        txtIPAgain.text = "0";
        inputReason.text = string.Empty;
        inputUsername.text = string.Empty;
        inputAmoutMoney.text = string.Empty;
    }

}
