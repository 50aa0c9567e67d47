/*
 * Opens a help list with one row per configured level of every hardware kind, filled through
 * ListControl.LoadData. Closing hides the panel and runs the callback that was given to Show.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Conf;

//硬件帮助UI组件
public class HhelpControl : MonoBehaviour
{
    //列表组件
    public ListControl ListControl;

    //关闭界面时的回调
    private UnityAction _close_event;

    //UI界面的初始化
    private void Awake()
    {
        _close_event = null;
    }

    //显示UI界面
    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        ListControl.LoadData(ShowData);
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

    //显示列表的数据
    private void ShowData(ref int index, ref float height)
    {
        foreach (HardwareKind kind_conf in ConfManager.Instance.HardwareKinds.Values)
        {
            foreach (HardwareLevel level_conf in kind_conf.HardwareLevels.Values)
            {
                // Levels are nested under kinds, so a kind with three levels adds three rows that
                // share its capacity and effect text.
                ShowItem(index, kind_conf, level_conf, ref height);
                index++;
            }
        }
    }

    //显示列表的一个选项
    private void ShowItem(int index, HardwareKind conf, HardwareLevel level_conf, ref float height)
    {
        Transform item = ListControl.GetChild(index, "Prefab/HhelpItem");

        //控件组合
        Text name_text = item.GetChild(0).GetComponent<Text>();
        Text capacity_text = item.GetChild(1).GetComponent<Text>();
        Text effect_text = item.GetChild(2).GetComponent<Text>();

        //硬件名称
        name_text.text = level_conf.name + conf.name;

        //硬件容量
        if (conf.capacity < 0)
        {
            // A negative capacity marks a kind with no limit, while zero or more is printed as the
            // number.
            capacity_text.text = "不限";
        }
        else
        {
            capacity_text.text = conf.capacity.ToString();
        }

        //硬件效果
        effect_text.text = conf.effect_name;

        item.gameObject.SetActive(true);
        // The row height is added to the total that LoadData uses to size the list.
        height = height + item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
