/*
 * Base for popups: Start wires every btnClose button to OnClose, which closes the window named by
 * uiName, and OnDestroy calls OnClose too, so subclasses that override Start or OnDestroy call the
 * base.
 */
using UnityEngine;

public abstract class PopupBase : MonoBehaviour
{

    public UnityEngine.UI.Button[] btnClose;

    public abstract string uiName { get; }
    void Awake()
    {
        Utility.ChangeFrontInObject(gameObject);
    }

    public virtual void Start()
    {
        Utility.ChangeFrontInObject(gameObject);
        foreach (var b in btnClose)
        {
            b.onClick.AddListener(() =>
                {
                    OnClose();
                });
        }


    }

    public virtual void OnClose()
    {
        UIManager.Instance.closeWindow(uiName);
    }

    public virtual void OnDestroy()
    {
        OnClose();
    }

}
