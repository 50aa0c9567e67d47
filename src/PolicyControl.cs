/*
 * Lists the configured policies grouped by kind. For each kind it shows either the one active
 * visible policy with a cancel button, or every visible policy with an apply button. Applying
 * opens PromptControl with texts from PromptInfos. Its right button charges conf.cost and, if the
 * charge succeeds, sets the policy for conf.day. Cancelling deletes the policy. Every change
 * rebuilds the whole list through ListControl.LoadData, so row indexes restart at its start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

public class PolicyControl : MonoBehaviour
{
    public PromptControl PromptControl;
    public ListControl ListControl;
    
    private UnityAction _close_event;

    private void Awake()
    {
        _close_event = null;
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        ListControl.LoadData((ref int index, ref float height) => {
            ShowData(ref index, ref height);
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();

        if (null != _close_event)
        {
            _close_event.Invoke();
        }
    }

    private void ShowData(ref int index, ref float height) 
    {
        bool exist;
        // Each kind holds its policies; only entries with a non-zero show value ever appear.
        foreach(var kind in ConfManager.Instance.SchoolPolicys.Values)
        {
            exist = false;
            foreach(var item in kind.Values)
            {
                if ((0 != item.show)
                    && StageManager.Instance.SchoolInfo.PolicyInfo.HasExist(item.id))
                {
                    ShowItem(index, item, true, ref height);
                    index++;
                    exist = true;
                    // The break means only the first active visible policy in a kind is listed,
                    // and the kind's other policies are hidden.
                    break;
                }
            }

            // Example: a kind with A (show 1), B (show 0) and C (show 1), none active, gives rows
            // A and C with apply buttons. If C were active, only C appears, with a cancel button.
            if (false == exist)
            {
                foreach (var item in kind.Values)
                {
                    if (0 != item.show)
                    {
                        ShowItem(index, item, false, ref height);
                        index++;
                    }
                }
            }
        }
    }

    private void ShowItem(int index, SchoolPolicy conf, bool exist, ref float height)
    {
        var item = ListControl.GetChild(index, "Prefab/PolicyItem");

        item.GetChild(0).GetComponent<Text>().text = conf.id.ToString();
        item.GetChild(1).GetComponent<Text>().text = conf.name;

        Button button = item.GetChild(2).GetComponent<Button>();
        // Clearing first means the button runs only the handler added below, even when GetChild
        // returns a row that already had one.
        button.onClick.RemoveAllListeners();

        if (exist)
        {
            // conf.unuse labels the cancel action and conf.use labels the apply action.
            button.transform.GetChild(0).GetComponent<Text>().text = conf.unuse;
            button.onClick.AddListener(()=>{
                OnCancelClick(conf);
            });
        } 
        else
        {
            button.transform.GetChild(0).GetComponent<Text>().text = conf.use;
            button.onClick.AddListener(()=>{
                OnHandleClick(conf);
            });
        }

        item.gameObject.SetActive(true);
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void OnCancelClick(SchoolPolicy conf)
    {
        // Rebuilding after the delete lets this kind list its available policies again.
        StageManager.Instance.SchoolInfo.PolicyInfo.DelPolicy(conf.id);
        ListControl.LoadData((ref int index, ref float height) => {
            ShowData(ref index, ref height);
        });
    }

    private void OnHandleClick(SchoolPolicy conf) 
    {
        // conf.prompt selects the PromptInfos entry. The left button only closes, while the right
        // button confirms with the captured conf.
        var prompt = ConfManager.Instance.PromptInfos[conf.prompt];
        PromptControl.SetTitle(prompt.title);
        PromptControl.SetContent(prompt.content);
        PromptControl.SetButton(PromptButton.Left, prompt.left, OnHandleCancel);
        PromptControl.SetButton(PromptButton.Right, prompt.right, () => { OnHandleConfirm(conf); });
        PromptControl.Show();
    }

    private void OnHandleCancel()
    {
        PromptControl.Hide();
    }

    private void OnHandleConfirm(SchoolPolicy conf)
    {
        // A false return from DecreaseMoney leaves the dialog open with the MoneyLess prompt, and
        // the policy is not set.
        if (false == StageManager.Instance.SchoolInfo.DecreaseMoney(conf.cost))
        {
            PromptControl.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
            return;
        }

        // Hide also removes PromptControl's button listeners, so the next SetButton calls start
        // from none.
        PromptControl.Hide();
        StageManager.Instance.SchoolInfo.PolicyInfo.SetPolicy(conf.id, conf.day);
        ListControl.LoadData((ref int index, ref float height) => {
            ShowData(ref index, ref height);
        });
    }
}
