/*
 * Shows one row per hardware kind, comparing owned capacity with an expected head count. Capacity
 * is the item count times the kind's per-item capacity. The expected count is the teacher total
 * for the kind given by SchoolParams["TeacherHardware"], and the expected student count for every
 * other kind. The status column depends on how many whole items the surplus or shortfall amounts
 * to.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Conf;
using HeadMaster.Data;

//硬件状态UI组件
public class HstateControl : MonoBehaviour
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
        foreach (HardwareKind kind in ConfManager.Instance.HardwareKinds.Values)
        {
            ShowItem(index, kind, ref height);
            index++;
        }
    }

    //显示列表的一个选项
    private void ShowItem(int index, HardwareKind conf, ref float height)
    {
        SchoolInfo school = StageManager.Instance.SchoolInfo;
        int count = school.HardwareInfo.GetHardwareCount(conf.kind, true);
        // For a negative per-item capacity this product is never shown, because such kinds display
        // as unlimited.
        int capacity = count * conf.capacity;
        int expect;

        //计算期望数量
        if (conf.kind == ConfManager.Instance.SchoolParams["TeacherHardware"])
        {
            //教师硬件是和教师人数挂钩
            expect = school.TeacherInfo.TotalCount;
        }
        else
        {
            //其他硬件是和期望学生人数挂钩
            expect = school.StudentInfo.ExpectCount;
        }

        Transform item = ListControl.GetChild(index, "Prefab/TstateItem");

        //设置硬件类别
        item.GetChild(0).GetComponent<Text>().text = conf.name;

        //设置硬件数量
        item.GetChild(1).GetComponent<Text>().text = count.ToString();

        //设置硬件容量
        if (conf.capacity < 0)
        {
            item.GetChild(2).GetComponent<Text>().text = "不限";
        }
        else
        {
            item.GetChild(2).GetComponent<Text>().text = capacity.ToString();
        }

        //设置期望数量 
        item.GetChild(3).GetComponent<Text>().text = expect.ToString();

        //设置使用状态
        if (conf.capacity < 0)
        {
            item.GetChild(4).GetComponent<Text>().text = "足够";
        }
        else if (capacity >= expect)
        {
            // The surplus is counted in whole items, rounded down. With capacity 5 per item, 4
            // items and 8 expected, (20 - 8) / 5 = 2. Above HardwareDifLimit the row shows excess,
            // otherwise enough.
            int differ = (capacity - expect) / conf.capacity;
            if (differ > ConfManager.Instance.SchoolParams["HardwareDifLimit"])
            {
                item.GetChild(4).GetComponent<Text>().text = "过剩";
            }
            else
            {
                item.GetChild(4).GetComponent<Text>().text = "足够";
            }
        }
        else
        {
            // The shortfall is counted the same way. With 1 item of 5 and 18 expected, (18 - 5) /
            // 5 = 2, which shows too few above HardwareDifLimit and not enough otherwise.
            int differ = (expect - capacity) / conf.capacity;
            if (differ > ConfManager.Instance.SchoolParams["HardwareDifLimit"])
            {
                item.GetChild(4).GetComponent<Text>().text = "太少";
            }
            else
            {
                item.GetChild(4).GetComponent<Text>().text = "不够";
            }
        }

        item.gameObject.SetActive(true);
        height = height + item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
