/*
 * Popup for creating a room. Awake registers the mediator and sends 127, so the stored options
 * come back through ShowData. ShowData fills the bet slider and the player-count dropdown, and
 * shows the play-type toggles only for game id 5. Create packs the choices into notification 35,
 * then closes the popup and shows the waiting indicator.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class LobbyCreateView : PopupBase
{
    public Button btnCreate;
    public Button btnExit;
    public InputField txtName;
    public InputField txtPass;
    public InputField txtBet;
    public Slider sliderBet;
    public Dropdown drdMaxUser;
    long[] lstBet;
    int maxUser;

    public ToggleGroup kieuChoi;
    public Toggle TgChuong;

    public override string uiName
    {
        get
        {
            return "ui_create_room";
        }
    }

    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);
        MVC.entrance.gate.Gate.instance.registerMediator(new LobbyCreateMediator(this));
        MVC.entrance.gate.Gate.instance.sendNotification(127);
    }

    public override void OnDestroy()
    {
        // The base cleanup runs first, then the mediator registered in Awake is removed.
        base.OnDestroy();
       
        MVC.entrance.gate.Gate.instance.removeMediator(31);

    }


    // Use this for initialization
    void Start()
    {
        btnCreate.onClick.AddListener(() =>
        {
            OnCreateRoom();
        });

        btnExit.onClick.AddListener(() =>
        {
            Close();
        });

        sliderBet.onValueChanged.AddListener(OnSliderChange);

    }

    private void AddValueDropDow(int maxUser)
    {
        drdMaxUser.options.Clear();
        // Options run from "2" up to maxUser. With maxUser 4 they are "2", "3" and "4", so
        // dropdown index 0 means two players.
        for (int i = 1; i < maxUser; i++)
        {
            drdMaxUser.options.Add(new Dropdown.OptionData((i + 1).ToString()));
        }
        drdMaxUser.value = maxUser;
    }

    public void Close()
    {
        UIManager.Instance.closeWindow("ui_create_room");
    }

    public void ShowData(long[] _lstBet, int _maxUser, byte _gameId)
    {
        lstBet = _lstBet;
        maxUser = _maxUser;

        txtBet.text = Utility.Convert.Chip(lstBet[0]);
        sliderBet.minValue = 0;
        sliderBet.maxValue = _lstBet.Length - 1;
        sliderBet.value = 0;

        AddValueDropDow(_maxUser);
        if (_gameId == 5) {
            kieuChoi.gameObject.SetActive(true);
        }
        else
        {
            kieuChoi.gameObject.SetActive(false);
        }
    }

    void OnCreateRoom()
    {
        if (txtBet.text != null)
        {
            string name;
            if (string.IsNullOrEmpty(txtName.text))
            {
                // Without a typed name, one is built from "test" plus the current time to the
                // second.
                name = "test" + DateTime.Now.ToString("ddMMyyyyHHmmss");
            }
            else
            {
                name = txtName.text;
            }
            if (kieuChoi.gameObject.activeSelf)
            {
                // Play-type flag: 0 when TgChuong is on, 1 when it is off.
                byte chiaThuong = 0;
                if (TgChuong.isOn == false)
                {
                    chiaThuong = 1;
                }
                // Max users is the dropdown index plus 2, so index 1 sends 3. The bet is lstBet at
                // the slider index. The game id comes from the hall selection, not from the id
                // passed to ShowData.
                MVC.entrance.gate.Gate.instance.sendNotification(35, new object[] { Singleton<GameManager>.Instance.hallScenceSelect.gameId, name, txtPass.text, lstBet[(int)sliderBet.value], (drdMaxUser.value + 2), chiaThuong });
            }
            else
            {
                MVC.entrance.gate.Gate.instance.sendNotification(35, new object[] { Singleton<GameManager>.Instance.hallScenceSelect.gameId, name, txtPass.text, lstBet[(int)sliderBet.value], (drdMaxUser.value + 2), (byte)ChiaTheoThoiGian.IS_Nothing });
            }

            Close();
            UIManager.Instance.showWaitting();

        }

    }

    /// <summary>
    /// The slider's whole-number positions index lstBet, so ShowData must have run first.
    /// </summary>
    private void OnSliderChange(float value)
    {
        txtBet.text = Utility.Convert.Chip(lstBet[(int)value]);
    }
}
