/*
 * Runs the rename dialog. Show caches the reputation cost from SchoolParams["NameRepute"] and
 * displays the current name. OnConfirmClick rejects empty or unchanged input, stores the new name
 * with a fixed suffix and subtracts the cached cost. Confirm and cancel both hide the panel and
 * then invoke the callback given to Show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

public class NameControl : MonoBehaviour
{
    public Text OldText;
    public Text EffectPrompt;
    public Text PromptText;
    public InputField NewInput;

    /// <summary>
    /// Cached in Show, so the deduction on confirm equals the cost that was displayed.
    /// </summary>
    private int _repute;
    UnityAction _close_event;

    void Awake()
    {
        _close_event = null;
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        _repute = ConfManager.Instance.SchoolParams["NameRepute"];
        EffectPrompt.text = "名声下降" + _repute;
        OldText.text = StageManager.Instance.SchoolInfo.Name;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnConfirmClick()
    {
        // Empty input shows a prompt and leaves the panel open.
        if (NewInput.text == string.Empty)
        {
            PromptText.text = "请先输入名称！";
            PromptText.gameObject.SetActive(true);
            return;
        }

        // The stored name carries the suffix, so compare it with the input plus the suffix.
        if (OldText.text == NewInput.text + "高中")
        {
            PromptText.text = "名字没有变化！";
            PromptText.gameObject.SetActive(true);
            return;
        }

        var info = StageManager.Instance.SchoolInfo;
        // The suffix is appended here, so the user types the name without it.
        info.ChangeName(NewInput.text + "高中");
        info.DecreaseRepute(_repute);
        Hide();

        if (null != _close_event)
        {
            _close_event.Invoke();
        }
    }

    public void OnCancelClick()
    {
        Hide();

        if (null != _close_event)
        {
            _close_event.Invoke();
        }
    }
}
