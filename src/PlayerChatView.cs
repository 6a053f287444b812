/*
 * Speech bubble for one seat. It shows a message for five seconds and then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PlayerChatView : MonoBehaviour {

    private float time_show;

    public Text txtChat;

    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
        // A bubble left of centre is turned 180 degrees around Y, and its text is turned back the
        // same amount, so the bubble faces the other way while the text still reads normally.
        if (gameObject.transform.localPosition.x < 0) {
            gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.eulerAngles.x, -180f, gameObject.transform.eulerAngles.z);
            txtChat.transform.localEulerAngles = new Vector3(txtChat.transform.localEulerAngles.x, -180, txtChat.transform.localEulerAngles.z);
        }

        transform.SetAsLastSibling();
    }

    // Update is called once per frame
    void Update () {
	
	}


    public void ShowPlayerChat(string ndChat, Color _txtColor)
    {
        time_show = 200;
        txtChat.text = ndChat;
        txtChat.GetComponent<Text>().color = _txtColor;
        // The object is activated before StartCoroutine, because Unity cannot start a coroutine on
        // an inactive object. Stopping earlier coroutines keeps an older timer from hiding this
        // message early.
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(HideChat());
    }

    IEnumerator HideChat() {
        yield return new WaitForSeconds(5);
        gameObject.SetActive(false);

    }
}
