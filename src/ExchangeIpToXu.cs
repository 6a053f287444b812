/*
 * Drives the form for converting balance into another currency by choosing one of seven fixed
 * amounts on a slider. Awake registers the mediator, Start sends 308 so the manager fetches the
 * rate, and SetValue stores that rate. OK sends 307 with the chosen amount, and the 324 reply
 * calls RefreshData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeIpToXu : MonoBehaviour
{
    public Button btnOk;
    public InputField inputIP;
    public InputField outputXu;
    public Slider sldMoney;
    public Text txtIP;
    [HideInInspector]
    public float rate;

    long moneySelect = 0;
    /// <summary>
    /// Slider positions 0 to 6 index this array, which is why the slider's maximum is Length - 1.
    /// </summary>
    long[] lstMucDoi = { 10000, 20000, 50000, 100000, 200000, 500000, 1000000};
    void Awake()
    {
        MVC.entrance.gate.Gate.instance.registerMediator(new ExchangeIpToXuMediator(this));
    }

    void OnDestroy()
    {
        MVC.entrance.gate.Gate.instance.removeMediator(37);
    }

    // Use this for initialization
    void Start()
    {
        txtIP.text = Utility.Convert.Chip(Singleton<GameManager>.Instance.userInfo.money);
        sldMoney.minValue = 0;
        sldMoney.maxValue = lstMucDoi.Length - 1;
        sldMoney.transform.parent.GetComponent<Text>().text = Utility.Convert.ChipToK(lstMucDoi[0]);
        moneySelect = lstMucDoi[0];
        btnOk.onClick.AddListener(() =>
        {
            OnclikOk() ;
        });

        sldMoney.onValueChanged.AddListener(OnSliderChange);

        inputIP.onValueChange.AddListener(OnValueInputChange);

        MVC.entrance.gate.Gate.instance.sendNotification(308);
    }

    private void OnValueInputChange(string value)
    {
    }

    public void SetValue(float _rate)
    {
        rate = _rate;
        inputIP.GetComponentInChildren<Text>().text = Utility.Convert.Chip(lstMucDoi[0]);
        outputXu.GetComponentInChildren<Text>().text = Utility.Convert.ChipToK(lstMucDoi[0] * rate);

    }

    private void OnClosePupUp()
    {
        UIManager.Instance.closeWindow("ui_exchange_ip_to_xu");
    }
    // Update is called once per frame
    void Update()
    {

    }

    private void OnSliderChange(float value)
    {
        // Example: slider at 2 selects 50000. With a rate of 0.5, the output shows 25000.
        moneySelect = lstMucDoi[(int)value];
        outputXu.GetComponentInChildren<Text>().text = Utility.Convert.ChipToK(moneySelect* rate);
        inputIP.GetComponentInChildren<Text>().text = Utility.Convert.Chip(moneySelect);
        sldMoney.transform.parent.GetComponent<Text>().text = Utility.Convert.ChipToK(moneySelect);
    }

    private void OnclikOk()
    {
        MVC.entrance.gate.Gate.instance.sendNotification(307, moneySelect);
    }

    public void RefreshData()
    {
        txtIP.text = Utility.Convert.Chip(Singleton<GameManager>.Instance.userInfo.money);
        // Setting the slider to 0 fires onValueChanged when the value actually changes, which
        // restores the first amount and its labels.
        sldMoney.value = 0;
    }

}
