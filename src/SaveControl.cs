/*
 * Drives the save-slot screen: Show stores a close callback, hides the confirmation panel and
 * redraws the auto-save entry and every slot row from GameControl's DataManager. Each row's
 * buttons are rebound on every redraw to continue, restart, delete or create for slot number row
 * index + 1. Restart and delete first open NextPanel as a confirmation dialog, and its Confirm
 * button is rebound for each request. Continue, create and a confirmed restart close the screen
 * through OnCloseClick before asking GameControl to load or create. A confirmed delete stays on
 * the screen and redraws only the affected row.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SaveControl : MonoBehaviour
{
    /// <summary>
    /// Parent whose children are the slot rows in slot order; child i shows slot i + 1, and each
    /// row must have the seven children that SetListItem reads, in that order.
    /// </summary>
    public GameObject ListPanel;
    /// <summary>
    /// Confirmation dialog shown over the list for restart and delete; it is filled through
    /// ContentText, CancelButton and ConfirmButton.
    /// </summary>
    public GameObject NextPanel;
    /// <summary>
    /// Auto-save entry; its children 0 to 3 must be the empty text, name text, date text and
    /// continue button, in that order.
    /// </summary>
    public GameObject AutoPanel;
    public Text ContentText;
    public Button CancelButton;
    public Button ConfirmButton;

    /// <summary>
    /// Callback passed to Show and run by OnCloseClick after the screen hides; when it is null,
    /// nothing runs.
    /// </summary>
    private UnityAction _close_event;

    private void Awake()
    {
        _close_event = null;
    }

    public void Show(UnityAction close_event)
    {
        // Hides a confirmation dialog left open from an earlier visit, so the screen opens on the
        // list.
        NextPanel.SetActive(false);
        gameObject.SetActive(true);

        _close_event = close_event;

        ShowAutoData();
        ShowListData();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();

        // Continue, create and a confirmed restart all pass through here, so the caller's callback
        // runs before GameControl is asked to load or create.
        if (_close_event != null)
        {
            _close_event();
        }
    }

    private void ShowAutoData()
    {
        var null_text = AutoPanel.transform.GetChild(0).GetComponent<Text>();
        var name_text = AutoPanel.transform.GetChild(1).GetComponent<Text>();
        var time_text = AutoPanel.transform.GetChild(2).GetComponent<Text>();
        var button = AutoPanel.transform.GetChild(3).GetComponent<Button>();
        // Clears the listener from the previous Show; without this, each visit would add another
        // OnContinueAutoClick and one click would load several times.
        button.onClick.RemoveAllListeners();

        var save_item = GameControl.Instance.DataManager.GetAuto();
        // With no auto-save, only the empty text shows and the button stays hidden with no
        // listener.
        if (save_item == null)
        {
            null_text.gameObject.SetActive(true);
            name_text.gameObject.SetActive(false);
            time_text.gameObject.SetActive(false);
            button.gameObject.SetActive(false);
        }
        else
        {
            name_text.text = save_item.Name;
            // The date joins year, month and day with the 年, 月 and 日 characters, e.g. 3, 9 and 1
            // give 3年9月1日.
            time_text.text = save_item.Year + "年" + save_item.Month + "月" + save_item.Day + "日";

            null_text.gameObject.SetActive(false);
            name_text.gameObject.SetActive(true);
            time_text.gameObject.SetActive(true);
            button.gameObject.SetActive(true);
            button.onClick.AddListener(OnContinueAutoClick);
        }
    }

    private void ShowListData()
    {
        // The row count comes from the scene, so every child row is redrawn on each Show.
        for (int i = 0; i < ListPanel.transform.childCount; i++)
        {
            SetListItem(i, ListPanel.transform.GetChild(i));
        }
    }

    private bool SetListItem(int index, Transform form)
    {
        var name_text = form.GetChild(0).GetComponent<Text>();
        var time_text = form.GetChild(1).GetComponent<Text>();
        var null_text = form.GetChild(2).GetComponent<Text>();
        var continue_button = form.GetChild(3).GetComponent<Button>();
        var open_button = form.GetChild(4).GetComponent<Button>();
        var delete_button = form.GetChild(5).GetComponent<Button>();
        var create_button = form.GetChild(6).GetComponent<Button>();
        // Rows are redrawn after every Show and every delete, so old listeners are cleared first
        // to keep one action per button.
        continue_button.onClick.RemoveAllListeners();
        open_button.onClick.RemoveAllListeners();
        delete_button.onClick.RemoveAllListeners();
        create_button.onClick.RemoveAllListeners();

        // Slots are 1-based: row 0 reads slot 1 and row 2 reads slot 3.
        var save_item = GameControl.Instance.DataManager.Get(index + 1);
        if (save_item == null)
        {
            name_text.gameObject.SetActive(false);
            time_text.gameObject.SetActive(false);
            null_text.gameObject.SetActive(true);
            continue_button.gameObject.SetActive(false);
            open_button.gameObject.SetActive(false);
            delete_button.gameObject.SetActive(false);
            create_button.gameObject.SetActive(true);
            // The lambda captures this call's own index parameter, so each row keeps its own slot
            // number.
            create_button.onClick.AddListener(() => OnCreateClick(index + 1));
        }
        else
        {
            name_text.text = save_item.Name;
            time_text.text = save_item.Year + "年" + save_item.Month + "月" + save_item.Day + "日";

            name_text.gameObject.SetActive(true);
            time_text.gameObject.SetActive(true);
            null_text.gameObject.SetActive(false);
            continue_button.gameObject.SetActive(true);
            open_button.gameObject.SetActive(true);
            delete_button.gameObject.SetActive(true);
            create_button.gameObject.SetActive(false);
            continue_button.onClick.AddListener(() => OnContinueClick(index + 1));
            open_button.onClick.AddListener(() => OnReopenClick(index + 1));
            delete_button.onClick.AddListener(() => OnDeleteClick(index + 1));
        }
        form.gameObject.SetActive(true);

        return true;
    }

    private void OnContinueClick(int ident)
    {
        OnCloseClick();
        GameControl.Instance.Load(ident);
    }

    private void OnContinueAutoClick()
    {
        OnCloseClick();
        GameControl.Instance.LoadAuto();
    }

    private void OnReopenClick(int ident)
    {
        // Looks up the slot only to put its name into the confirmation prompt; nothing changes
        // until Confirm is clicked.
        var save_item = GameControl.Instance.DataManager.Get(ident);
        ContentText.text = string.Format("确认重开{0}存档吗？", save_item.Name);
        // Restart and delete share Cancel and Confirm, so the old listeners are removed before
        // binding this request's slot and mode.
        CancelButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(OnNextCancel);
        ConfirmButton.onClick.AddListener(() => OnNextConfirm(ident, true));
        NextPanel.SetActive(true);
    }

    private void OnDeleteClick(int ident)
    {
        var save_item = GameControl.Instance.DataManager.Get(ident);
        ContentText.text = string.Format("确认删除{0}存档吗？", save_item.Name);
        CancelButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(OnNextCancel);
        ConfirmButton.onClick.AddListener(() => OnNextConfirm(ident, false));
        NextPanel.SetActive(true);
    }

    private void OnCreateClick(int ident)
    {
        OnCloseClick();
        GameControl.Instance.Create(ident);
    }

    private void OnNextCancel()
    {
        NextPanel.SetActive(false);
    }

    /// <summary>
    /// reopen true means restart: delete, then create a new game in the same slot. reopen false
    /// means delete only and redraw that row as empty.
    /// </summary>
    private void OnNextConfirm(int ident, bool reopen)
    {
        if (reopen)
        {
            // Closes first, then deletes and creates under the same slot number, so a new game
            // replaces the old one in that slot.
            OnCloseClick();
            GameControl.Instance.DataManager.Del(ident);
            GameControl.Instance.Create(ident);
            NextPanel.SetActive(false);
        }
        else
        {
            // Maps the 1-based slot back to its row, e.g. slot 3 redraws child 2, which then shows
            // as empty with only the create button.
            int i = ident - 1;
            GameControl.Instance.DataManager.Del(ident);
            SetListItem(i, ListPanel.transform.GetChild(i));
            NextPanel.SetActive(false);
        }
    }
}
