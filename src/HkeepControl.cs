/*
 * Builds an upkeep list. The first row holds the school's total hardware count and upkeep fee, and
 * after it comes one row per kind and level the school owns, with its count and fee. Rows come
 * from ListControl.LoadData, which hides any rows left over from a longer earlier list.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;

//硬件统计UI组件
public class HkeepControl : MonoBehaviour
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
        int count;
        SchoolInfo school = StageManager.Instance.SchoolInfo;


        //第一条数据比较特殊，是硬件的总计
        ShowItem(index, "总计",
            school.HardwareInfo.GetTotalCount(),
            school.HardwareInfo.GetKeepFee(), ref height);
        // The total row always takes index 0, so the per-level rows start at 1.
        index++;

        foreach (HardwareKind kind in ConfManager.Instance.HardwareKinds.Values)
        {
            foreach (HardwareLevel info in kind.HardwareLevels.Values)
            {
                count = school.HardwareInfo.GetHardwareCount(info.kind, info.level, false);
                // Levels with no items are skipped, so the list can be shorter than the level
                // table.
                if (count > 0)
                {
                    // The fee is count times the level's keep_cost, so 3 items at 200 give 600.
                    // The total row uses GetKeepFee instead.
                    ShowItem(index, info.name + kind.name, count,
                        count * info.keep_cost, ref height);
                    index++;
                }
            }
        }
    }

    //显示列表的一个选项
    private void ShowItem(int index, string name,
        int count, int fee, ref float height)
    {
        Transform item = ListControl.GetChild(index, "Prefab/HkeepItem");
        item.GetChild(0).GetComponent<Text>().text = name;
        item.GetChild(1).GetComponent<Text>().text = count.ToString();
        item.GetChild(2).GetComponent<Text>().text = CommonTool.ValueToCStr(fee);
        
        item.gameObject.SetActive(true);
        height = height + item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
