/*
 * Manages windows and one shared dialog. openWindow makes a window from the prefab with the same
 * name once and reuses it until closeWindow destroys it. The dialog shows a message, warning or
 * confirm; OK on a confirm raises EventDialogConfirm with its type after the dialog closes. A
 * waiting overlay can run one callback when it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    // prefab các cửa sổ, theo tên
    public GameObject[] windows;
    // cửa sổ đang có trong scene, theo tên
    public Dictionary<string, GameObject> openWindows = new Dictionary<string, GameObject>();

    public Text txtDialog;
    public Button btnOk;
    public Button btnCancel;
    public GameObject waiting;

    private eDialogSureType? confirmType;
    private UnityAction onCloseWaiting;

    void Awake()
    {
        Instance = this;
        btnOk.onClick.AddListener(() =>
        {
            // Read before CloseDialog, which clears confirmType.
            eDialogSureType? type = confirmType;
            CloseDialog();
            if (type != null && ManagerSingleton<EventDispatcher>.Instance.EventDialogConfirm != null)
            {
                ManagerSingleton<EventDispatcher>.Instance.EventDialogConfirm(type.Value);
            }
        });
        btnCancel.onClick.AddListener(() =>
        {
            CloseDialog();
        });
        // The dialog starts hidden.
        CloseDialog();
        waiting.SetActive(false);
    }

    public void openWindow(string name)
    {
        GameObject window;
        // window == null also covers an entry whose object was destroyed elsewhere, so a fresh
        // copy is made.
        if (!openWindows.TryGetValue(name, out window) || window == null)
        {
            GameObject prefab = System.Array.Find(windows, w => w.name == name);
            if (prefab == null)
            {
                Utility.ShowErrorLog("Không có cửa sổ " + name);
                return;
            }
            // Instantiate appends (Clone) to the name, so the name is reset to the one used for
            // lookup.
            window = Instantiate(prefab);
            window.name = name;
            openWindows[name] = window;
        }
        window.SetActive(true);
        Utility.ChangeFrontInObject(window);
    }

    public void closeWindow(string name)
    {
        GameObject window;
        if (openWindows.TryGetValue(name, out window))
        {
            // An unknown name does nothing; after a close, the next open makes a new copy.
            openWindows.Remove(name);
            Destroy(window);
        }
    }

    public void ShowMessage(string message)
    {
        ShowDialog("Thông báo", message, null);
    }

    public void ShowWarning(string message)
    {
        ShowDialog("Cảnh báo", message, null);
    }

    public void ShowConfirm(eDialogSureType type, string message)
    {
        ShowDialog("Xác nhận", message, type);
    }

    private void ShowDialog(string title, string message, eDialogSureType? type)
    {
        Utility.ShowDebugLog("[" + title + "] " + message);
        confirmType = type;
        txtDialog.text = message;
        txtDialog.gameObject.SetActive(true);
        btnOk.gameObject.SetActive(true);
        // Message and warning pass a null type, so Cancel stays hidden and OK raises no confirm
        // event.
        btnCancel.gameObject.SetActive(type != null);
    }

    private void CloseDialog()
    {
        confirmType = null;
        txtDialog.gameObject.SetActive(false);
        btnOk.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);
    }

    public void showWaitting(string message = "", UnityAction onClose = null)
    {
        Utility.ShowDebugLog("[Đang chờ] " + message);
        onCloseWaiting = onClose;
        waiting.SetActive(true);
    }

    public void closeWaitting()
    {
        waiting.SetActive(false);
        // The callback is cleared before it runs, so it runs once, and one that opens a new wait
        // keeps its new callback.
        UnityAction onClose = onCloseWaiting;
        onCloseWaiting = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
