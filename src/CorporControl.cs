/*
 * Drives a panel that lists every SchoolCorpor entry from ConfManager and lets the player create
 * or dismiss each one in the school's CorporInfo. Show activates the panel, stores the close
 * callback and asks ListControl to rebuild its rows through ShowData, which fills the two totals
 * and calls ShowItem once per config entry. Row buttons are rewired on every rebuild, so both
 * create and dismiss end by calling LoadData again to redraw the list. Creation needs a
 * PromptControl confirmation, and both actions are refused with the TeachLimit prompt unless the
 * school's Teach flag is set.
 */
using System;
using HeadMaster.Conf;
using UnityEngine;
using UnityEngine.UI;

public class CorporControl : MonoBehaviour
{
    public Text TotalText;
    public Text ChangeText;
    public ListControl ListControl;
    public PromptControl PromptControl;

    /// <summary>
    /// Callback supplied to Show and invoked by OnCloseClick after hiding; it stays null until Show
    /// is first called, and then closing only hides the panel.
    /// </summary>
    private UnityEngine.Events.UnityAction _close_event;

    #region MonoBehavior
    void Awake()
    {
        _close_event = null;
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show(UnityEngine.Events.UnityAction close_event)
    {
        this.gameObject.SetActive(true);
        this._close_event = close_event;
        // LoadData is given ShowData as the row builder; ShowData advances the index and height
        // refs it receives once per row.
        this.ListControl.LoadData(ShowData);
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnCloseClick()
    {
        this.Hide();
        if (null != this._close_event)
        {
            this._close_event.Invoke();
        }
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// 显示数据
    /// </summary>
    private void ShowData(ref int index, ref float height)
    {
        //校长的各种效果
        StageManager manager = StageManager.Instance;
        // SkillTime0 is negated so its sum shows as a positive total. F1 formats it with one
        // decimal, so -2.5 displays as "2.5".
        this.TotalText.text = String.Format("{0:F1}", -manager.SchoolInfo.CorporInfo.GetEffect((int)EffectType.SkillTime0));
        // Unlike the total above, the StudentQualt sum is not negated; it is shown as it is, with
        // one decimal.
        this.ChangeText.text = String.Format("{0:F1}", manager.SchoolInfo.CorporInfo.GetEffect((int)EffectType.StudentQualt));
        //显示列表
        foreach (SchoolCorpor conf in ConfManager.Instance.SchoolCorpors.Values)
        {
            this.ShowItem(index, conf, ref height);
            // The index advances once per config entry, so row positions follow the iteration
            // order of SchoolCorpors.Values.
            index += 1;
        }
    }

    /// <summary>
    /// 设置项
    /// </summary>
    private void ShowItem(int index, SchoolCorpor conf, ref float height)
    {
        //刷新管理组织名称
        Transform item = this.ListControl.GetChild(index, "Prefab/CorporItem");
        // The CorporItem prefab must hold the id, name, description and keep texts at children 0
        // to 3 and the action button at child 4; these lookups depend on that child order.
        item.GetChild(0).GetComponent<Text>().text = conf.id.ToString();
        item.GetChild(1).GetComponent<Text>().text = conf.name;
        item.GetChild(2).GetComponent<Text>().text = conf.desc;
        item.GetChild(3).GetComponent<Text>().text = conf.keep.ToString();

        //按钮
        Button button = item.GetChild(4).GetComponent<Button>();
        // Rows are reused across LoadData calls, so earlier listeners are removed first; otherwise
        // one click would run the handlers added by every earlier rebuild.
        button.onClick.RemoveAllListeners();
        button.enabled = true;
        button.transform.GetChild(0).gameObject.SetActive(true);
        // A corpor that already exists gets the dismiss label and handler, and any other gets the
        // create label and handler; both labels come from the config entry itself.
        if (StageManager.Instance.SchoolInfo.CorporInfo.HasExist(conf.id))
        {
            button.transform.GetChild(0).GetComponent<Text>().text = conf.dismiss;
            button.onClick.AddListener(() =>
            {
                this.OnDismissClick(conf);
            });
        }
        else
        {
            button.transform.GetChild(0).GetComponent<Text>().text = conf.create;
            button.onClick.AddListener(() =>
            {
                this.OnCreateClick(conf);
            });
        }

        item.gameObject.SetActive(true);
        // The row's RectTransform height is added to the shared total that LoadData receives back.
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// 解散按钮
    /// </summary>
    private void OnDismissClick(SchoolCorpor conf)
    {
        // Dismissal takes effect at once with no confirmation, followed by a full reload so the
        // totals and button labels reflect the removal.
        if (StageManager.Instance.SchoolInfo.Teach)
        {
            StageManager.Instance.SchoolInfo.CorporInfo.DelCorpor(conf.id);
            this.ListControl.LoadData(ShowData);
        }
        else
        {
            PromptInfo prompt = ConfManager.Instance.PromptInfos["TeachLimit"];
            // The TeachLimit prompt has only a middle button, and that button just hides the
            // prompt.
            this.PromptControl.SetTitle(prompt.title);
            this.PromptControl.SetContent(prompt.content);
            this.PromptControl.SetButton(PromptButton.Middle, prompt.middle, this.OnCancelHandle);
            this.PromptControl.Show();
        }
    }

    /// <summary>
    /// 成立按钮
    /// </summary>
    private void OnCreateClick(SchoolCorpor conf)
    {
        if (StageManager.Instance.SchoolInfo.Teach)
        {
            PromptInfo prompt = ConfManager.Instance.PromptInfos[conf.prompt];
            this.PromptControl.SetTitle(prompt.title);
            // The template receives the corpor name, its keep value and the current total as an
            // integer; the cast truncates, so a summed SkillTime0 of -2.5 becomes 2.5 and is shown
            // as 2.
            this.PromptControl.SetContent(String.Format(prompt.content, conf.name, conf.keep, (int)(-StageManager.Instance.SchoolInfo.CorporInfo.GetEffect((int)EffectType.SkillTime0))));
            this.PromptControl.SetButton(PromptButton.Left, prompt.left, this.OnCancelHandle);
            // The lambda captures conf, so the right button confirms this particular entry.
            this.PromptControl.SetButton(PromptButton.Right, prompt.right, () =>
            {
                this.OnCreateConfirm(conf);
            });
            this.PromptControl.Show();
        }
        else
        {
            PromptInfo prompt = ConfManager.Instance.PromptInfos["TeachLimit"];
            this.PromptControl.SetTitle(prompt.title);
            this.PromptControl.SetContent(prompt.content);
            this.PromptControl.SetButton(PromptButton.Middle, prompt.middle, this.OnCancelHandle);
            this.PromptControl.Show();
        }
    }

    /// <summary>
    /// 取消提示
    /// </summary>
    private void OnCancelHandle()
    {
        this.PromptControl.Hide();
    }

    /// <summary>
    /// 确认提示
    /// </summary>
    private void OnCreateConfirm(SchoolCorpor conf)
    {
        // The prompt is hidden before AddCorpor, and the reload then flips this row's button to
        // dismiss and includes the new entry's effects in the totals.
        this.PromptControl.Hide();
        StageManager.Instance.SchoolInfo.CorporInfo.AddCorpor(conf.id);
        this.ListControl.LoadData(ShowData);
    }
    #endregion
}
