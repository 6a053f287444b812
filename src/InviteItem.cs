/*
 * One row in the invite list. SetData fills in the name, money and an avatar loaded
 * asynchronously. Clicking the row toggles selection, with the row's Image used as the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
public class InviteItem : MonoBehaviour
{
    public Text txtUserName;
    public RawImage ImgAvatar;
    public Text txtMoney;
    public bool isSelect;
    public GameObject isWP;
    public GameObject isElse;

    void Awake()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnClick()
    {
        // isSelect is set to the opposite of the highlight's current state, then the highlight
        // follows it, so the flag and the Image stay in step.
        if (GetComponent<Image>().isActiveAndEnabled)
        {
            isSelect = false;
        }
        else
        {
            isSelect = true;
        }
        GetComponent<Image>().enabled = isSelect;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(string userName, long money, string avatar)
    {
        isWP.gameObject.SetActive(false);
        isElse.gameObject.SetActive(true);
        ImgAvatar.transform.parent.GetComponent<Mask>().enabled = true;
        txtUserName.text = userName;
        txtMoney.text = money.ToString();

        // An empty avatar string skips the download and leaves the current texture.
        if (avatar != string.Empty)
            ServerWeb.GetImageFromUrl(avatar, null, delegate (Texture texture)
            {
                ImgAvatar.texture = texture;
            });
    }
}
