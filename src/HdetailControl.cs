/*
 * Shows the school's hardware in two lists: the left list has one button per configured hardware
 * kind, and the right list has the owned items of the selected kind with their state. Show fills
 * the left list and then clicks its first button, so OnKindClick highlights that kind and fills
 * the right list. The upgrade, renew and delete buttons only open a PromptControl panel. Its
 * confirm button changes money and hardware through StageManager's SchoolInfo and then reloads the
 * right list for the same kind. Both lists are filled through ListControl.LoadData, which passes
 * the running row index and total height by reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Conf;
using HeadMaster.Data;

//硬件详情UI组件
public class HdetailControl : MonoBehaviour
{
    //硬件类型选择按钮的选中颜色
    public Color ChoseColor;
    //左边列表组件
    public ListControl LeftList;
    //右边列表组件
    public ListControl RightList;
    //提示面板组件
    public PromptControl PromptControl;
    //硬件状态组件
    public HstateControl HstateControl;
    //收支面板组件
    public BudgetControl BudgetControl;

    //关闭界面时的回调
    private UnityAction _close_event;

    //UI界面的初始化
    private void Awake()
    {
        // Stays null until Show stores a callback, and OnCloseClick checks for null before calling
        // it.
        _close_event = null;
    }

    //显示UI界面
    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        // Loading the left list ends with a click on its first button, so this call also fills the
        // right list.
        LeftList.LoadData(ShowLeftData);
    }

    //隐藏UI界面
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //关闭按钮的点击回调
    public void OnCloseClick()
    {
        Hide();
        if (null != _close_event)
        {
            _close_event();
        }
    }

    //显示左边列表的数据
    private void ShowLeftData(ref int index, ref float height)
    {
        //激活第一个按钮
        Button first = null;

        // Kinds come in the dictionary's enumeration order, and only the button from the first
        // pass is kept.
        foreach (HardwareKind conf in ConfManager.Instance.HardwareKinds.Values)
        {
            if (null == first)
            {
                first = ShowLeftItem(index, conf, ref height);
            }
            else
            {
                ShowLeftItem(index, conf, ref height);
            }
            index++;
        }

        // The click is sent only after every kind row is placed and activated, because OnKindClick
        // colours the active rows of the left list. With no kinds configured nothing is clicked,
        // and the right list is not reloaded.
        if (null != first)
        {
            first.onClick.Invoke();
        }
    }

    //显示右边列表的数据
    private void ShowRightData(int kind, ref int index, ref float height)
    {
        SchoolInfo info = StageManager.Instance.SchoolInfo;
        // Owned hardware is keyed first by kind and then by a second key. A kind with no entry
        // returns at once with index 0, so LoadData hides every row and the right list is empty.
        Dictionary<int, Dictionary<int, HardwareData>> data = info.HardwareInfo.HardwareDict;

        if (!data.ContainsKey(kind))
        {
            return;
        }

        //老化的排前面，然后是正常使用的，最后是建造/升级/翻新中的
        foreach (HardwareData hd in data[kind].Values)
        {
            // With items A normal, B aging and C building, the three passes produce B, A, C.
            // Within one pass the dictionary's order is kept.
            if (hd.State == HardwareState.Aging)
            {
                ShowRightItem(index, hd, ref height);
                index++;
            }
        }
        foreach (HardwareData hd in data[kind].Values)
        {
            if (hd.State == HardwareState.Normal)
            {
                ShowRightItem(index, hd, ref height);
                index++;
            }
        }
        foreach (HardwareData hd in data[kind].Values)
        {
            // Every state other than the two above falls into this pass, so each item is shown
            // exactly once.
            if (hd.State != HardwareState.Aging && hd.State != HardwareState.Normal)
            {
                ShowRightItem(index, hd, ref height);
                index++;
            }
        }
    }

    //显示左边列表的一个按钮
    private Button ShowLeftItem(int index, HardwareKind conf, ref float height)
    {
        // Rows are reused from earlier loads when they exist, so each field and listener must be
        // set again here.
        Transform item = LeftList.GetChild(index, "Prefab/HdetailItem1");
        Button button = item.GetComponent<Button>();

        //名称
        Text text_name = item.GetChild(0).GetComponent<Text>();
        text_name.text = conf.name;

        //事件绑定
        button.onClick.RemoveAllListeners();
        // Old listeners were removed first, because a reused row would otherwise also fire the
        // previous kind's handler. The closure keeps this row's kind and transform for the
        // highlight.
        button.onClick.AddListener(() =>
        {
            OnKindClick(conf.kind, item);
        });

        item.gameObject.SetActive(true);
        // Each row adds its prefab height to the running total that LoadData uses to size the
        // list.
        height = height + item.GetComponent<RectTransform>().sizeDelta.y;

        return button;
    }

    //显示右边列表的一个按钮
    private void ShowRightItem(int index, HardwareData data, ref float height)
    {
        Transform item = RightList.GetChild(index, "Prefab/HdetailItem2");
        // The item's kind and level must exist in the configuration dictionaries, or these indexer
        // lookups throw.
        HardwareKind conf = ConfManager.Instance.HardwareKinds[data.Kind];

        //控件组合
        Text text_name = item.GetChild(0).GetComponent<Text>();
        Text text_left = item.GetChild(1).GetComponent<Text>();
        Button button_delete = item.GetChild(2).GetComponent<Button>();
        // The row prefab is read by child order: name text, remaining-days text, delete button,
        // then the upgrade or renew button.
        Button button_upgrade_renew = item.GetChild(3).GetComponent<Button>();

        //名称
        text_name.text = conf.HardwareLevels[data.Level].name + conf.name;

        //根据不同的状态显示不用的界面
        switch (data.State)
        {
            //正常使用的
            case HardwareState.Normal:

                // Because rows are reused, every state case sets the visibility of all three
                // controls.
                text_left.gameObject.SetActive(false);
                button_delete.gameObject.SetActive(true);
                button_upgrade_renew.gameObject.SetActive(true);

                //设置翻新/升级的按钮
                if (data.CanUpgrade())
                {
                    button_upgrade_renew.enabled = true;
                    button_upgrade_renew.transform.GetChild(0).gameObject.SetActive(true);
                    button_upgrade_renew.transform.GetChild(0).GetComponent<Text>().text = "升级";
                    button_upgrade_renew.onClick.RemoveAllListeners();
                    button_upgrade_renew.onClick.AddListener(() =>
                    {
                        // The handler gets kind and ident rather than this object, and looks the
                        // item up again when clicked.
                        OnUpgradeClick(data.Kind, data.Ident);
                    });
                }
                else
                {
                    // When CanUpgrade is false, the button component is disabled and its label
                    // hidden, which leaves an inert blank slot.
                    button_upgrade_renew.enabled = false;
                    button_upgrade_renew.transform.GetChild(0).gameObject.SetActive(false);
                }

                //设置删除按钮
                button_delete.enabled = true;
                button_delete.transform.GetChild(0).gameObject.SetActive(true);
                button_delete.onClick.RemoveAllListeners();
                button_delete.onClick.AddListener(() =>
                {
                    OnDestroyClick(data.Kind, data.Ident);
                });
                break;

            //老化的
            case HardwareState.Aging:

                text_left.gameObject.SetActive(false);
                button_delete.gameObject.SetActive(true);
                button_upgrade_renew.gameObject.SetActive(true);

                //设置翻新/升级的按钮
                button_upgrade_renew.enabled = true;
                button_upgrade_renew.transform.GetChild(0).gameObject.SetActive(true);
                // In the aging state this button always reads as renew and never checks
                // CanUpgrade.
                button_upgrade_renew.transform.GetChild(0).GetComponent<Text>().text = "翻新";
                button_upgrade_renew.onClick.RemoveAllListeners();
                button_upgrade_renew.onClick.AddListener(() =>
                {
                    OnRenewClick(data.Kind, data.Ident);
                });

                //设置删除按钮
                button_delete.enabled = true;
                button_delete.transform.GetChild(0).gameObject.SetActive(true);
                button_delete.onClick.RemoveAllListeners();
                button_delete.onClick.AddListener(() =>
                {
                    OnDestroyClick(data.Kind, data.Ident);
                });
                break;

            //建造中的
            case HardwareState.Build:

                text_left.gameObject.SetActive(true);
                // Items under construction or in progress show only the days left, for example
                // Days 3 puts 3 into the text, and they show no buttons.
                text_left.text = string.Format("建造中，剩余{0}天", data.Days);
                button_delete.gameObject.SetActive(false);
                button_upgrade_renew.gameObject.SetActive(false);
                break;

            //升级中的
            case HardwareState.Upgrade:

                text_left.gameObject.SetActive(true);
                text_left.text = string.Format("升级中，剩余{0}天", data.Days);
                button_delete.gameObject.SetActive(false);
                button_upgrade_renew.gameObject.SetActive(false);
                break;

            //翻新中的
            case HardwareState.Renew:

                text_left.gameObject.SetActive(true);
                text_left.text = string.Format("翻新中，剩余{0}天", data.Days);
                button_delete.gameObject.SetActive(false);
                button_upgrade_renew.gameObject.SetActive(false);
                break;
        }

        item.gameObject.SetActive(true);
        height = height + item.GetComponent<RectTransform>().sizeDelta.y;
    }

    //点击左边按钮的回调
    private void OnKindClick(int kind, Transform item)
    {
        //设置选中颜色
        foreach (Transform child in LeftList.transform)
        {
            // Inactive rows are leftovers hidden by LoadData, and they keep whatever colour they
            // had.
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            if (child == item)
            {
                // The clicked row gets ChoseColor, and every other active row is reset to white.
                child.GetComponent<Image>().color = ChoseColor;
            }
            else
            {
                child.GetComponent<Image>().color = Color.white;
            }
        }
        
        //刷新右边列表
        RightList.LoadData((ref int index, ref float height) =>
        {
            // The kind is captured so that the reload lists only that kind's items.
            ShowRightData(kind, ref index, ref height);
        });
    }

    //点击升级按钮的回调
    private void OnUpgradeClick(int kind, int ident)
    {
        //当前的数据
        HardwareData info = StageManager.Instance.SchoolInfo.HardwareInfo.GetHardware(kind, ident);
        // If the item is no longer found, the click ends without opening a prompt.
        if (null == info)
        {
            return;
        }

        //分类的基本数据
        HardwareKind kind_conf = ConfManager.Instance.HardwareKinds[kind];

        //当前等级的数据
        HardwareLevel level_conf = kind_conf.HardwareLevels[info.Level];

        //下一等级的数据
        HardwareLevel next_conf = kind_conf.HardwareLevels[info.Level + 1];

        //提示面板的数据
        PromptInfo prompt = ConfManager.Instance.PromptInfos["HardwareUp"];

        //提示面板的填充
        PromptControl.SetTitle(prompt.title);
        // The template receives the current level name, the kind name, the current level's
        // upgrade_cost and the next level's keep_cost as {0} to {3}. Level + 1 must be a
        // configured level, or the lookup above throws.
        PromptControl.SetContent(string.Format(prompt.content,
            level_conf.name, kind_conf.name, level_conf.upgrade_cost, next_conf.keep_cost));
        PromptControl.SetButton(PromptButton.Left, prompt.left, OnCancelHandle);
        // The middle button opens the budget panel on top and does not close the prompt.
        PromptControl.SetButton(PromptButton.Middle, prompt.middle, OnBudgetClick);
        PromptControl.SetButton(PromptButton.Right, prompt.right, () =>
        {
            // Confirming charges the current level's upgrade_cost, not the next level's.
            OnUpgradeConfirm(info, level_conf);
        });
        PromptControl.Show();
    }

    //点击翻新按钮的回调
    private void OnRenewClick(int kind, int ident)
    {
        //当前的数据
        HardwareData info = StageManager.Instance.SchoolInfo.HardwareInfo.GetHardware(kind, ident);
        if (null == info)
        {
            return;
        }

        //分类的基本数据
        HardwareKind kind_conf = ConfManager.Instance.HardwareKinds[kind];

        //当前等级的数据
        HardwareLevel level_conf = kind_conf.HardwareLevels[info.Level];

        //提示面板的数据
        PromptInfo prompt = ConfManager.Instance.PromptInfos["HardwareRenew"];

        //提示面板的填充
        PromptControl.SetTitle(prompt.title);
        // Both the cost {2} and keep_year {3} are taken from the current level's entry.
        PromptControl.SetContent(string.Format(prompt.content,
            level_conf.name, kind_conf.name, level_conf.renew_cost, level_conf.keep_year));
        PromptControl.SetButton(PromptButton.Left, prompt.left, OnCancelHandle);
        PromptControl.SetButton(PromptButton.Middle, prompt.middle, OnBudgetClick);
        PromptControl.SetButton(PromptButton.Right, prompt.right, () =>
        {
            OnRenewConfirm(info, level_conf);
        });
        PromptControl.Show();
    }

    //点击拆除按钮的回调
    private void OnDestroyClick(int kind, int ident)
    {
        //当前的数据
        HardwareData info = StageManager.Instance.SchoolInfo.HardwareInfo.GetHardware(kind, ident);
        if (null == info)
        {
            return;
        }

        //分类的基本数据
        HardwareKind kind_conf = ConfManager.Instance.HardwareKinds[kind];

        //当前等级的数据
        HardwareLevel level_conf = kind_conf.HardwareLevels[info.Level];

        //拆除硬件时，不能导致硬件数量不足的状态
        if (kind_conf.must == 0 || StageManager.Instance.SchoolInfo.HardwareInfo.GetHardwareCount(kind, false) > 1)
        {
            //提示面板的数据
            PromptInfo prompt = ConfManager.Instance.PromptInfos["HardwareDestroy"];

            //提示面板的填充
            PromptControl.SetTitle(prompt.title);
            // This branch runs when the kind is not required (must is 0) or more than one item of
            // it is counted. Here {2} is destroy_add, the money paid back on confirm.
            PromptControl.SetContent(string.Format(prompt.content, 
                level_conf.name, kind_conf.name, level_conf.destroy_add));
            PromptControl.SetButton(PromptButton.Left, prompt.left, OnCancelHandle);
            // For deleting, the middle button opens the hardware state panel instead of the budget
            // panel.
            PromptControl.SetButton(PromptButton.Middle, prompt.middle, OnStateClick);
            PromptControl.SetButton(PromptButton.Right, prompt.right, () =>
            {
                OnDestroyConfirm(info, level_conf);
            });
            PromptControl.Show();
        }
        else
        {
            //提示面板的数据
            PromptInfo prompt = ConfManager.Instance.PromptInfos["HardwareLess"];

            //提示面板的填充
            PromptControl.SetTitle(prompt.title);
            // This prompt appears when must is non-zero and the count is 1 or less, for example
            // one required item. Its only button just closes the prompt.
            PromptControl.SetContent(string.Format(prompt.content, kind_conf.name));
            PromptControl.SetButton(PromptButton.Middle, prompt.middle, OnCancelHandle);
            PromptControl.Show();
        }
    }

    //点击建设简况按钮的回调
    private void OnBudgetClick()
    {
        // Passing null means that closing the budget panel calls nothing back here.
        BudgetControl.Show(null);
    }

    //点击硬件统计按钮的回调
    private void OnStateClick()
    {
        HstateControl.Show(null);
    }

    //点击取消按钮的回调
    private void OnCancelHandle()
    {
        PromptControl.Hide();
    }

    //确认升级硬件
    private void OnUpgradeConfirm(HardwareData info, HardwareLevel conf)
    {
        //检测金额是否足够
        if (!StageManager.Instance.SchoolInfo.DecreaseMoney(conf.upgrade_cost))
        {
            // When DecreaseMoney returns false, the prompt stays open and only shows the shortage
            // message, so the player can still cancel or check the budget.
            PromptControl.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
            return;
        }

        PromptControl.Hide();
        // The item is addressed again by kind and ident, not through the captured object.
        StageManager.Instance.SchoolInfo.HardwareInfo.UpgradeHardware(info.Kind, info.Ident);

        //刷新界面
        RightList.LoadData((ref int index, ref float height) =>
        {
            // Only the right list is reloaded, so the left highlight stays on the same kind.
            ShowRightData(info.Kind, ref index, ref height);
        });
    }

    //确认翻新硬件
    private void OnRenewConfirm(HardwareData info, HardwareLevel conf)
    {
        //检测金额是否足够
        if (!StageManager.Instance.SchoolInfo.DecreaseMoney(conf.renew_cost))
        {
            PromptControl.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
            return;
        }

        PromptControl.Hide();
        StageManager.Instance.SchoolInfo.HardwareInfo.RenewHardware(info.Kind, info.Ident);

        //刷新界面
        RightList.LoadData((ref int index, ref float height) =>
        {
            ShowRightData(info.Kind, ref index, ref height);
        });
    }

    //确认拆除硬件
    private void OnDestroyConfirm(HardwareData data, HardwareLevel conf)
    {
        PromptControl.Hide();
        // Deleting has no money check: destroy_add is paid in first, then the item is removed and
        // the list reloaded.
        StageManager.Instance.SchoolInfo.IncreaseMoney(conf.destroy_add);
        StageManager.Instance.SchoolInfo.HardwareInfo.DestroyHardware(data.Kind, data.Ident);

        //刷新界面
        RightList.LoadData((ref int index, ref float height) =>
        {
            ShowRightData(data.Kind, ref index, ref height);
        });
    }
}
