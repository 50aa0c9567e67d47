/*
 * Builds one month's expense breakdown in a list panel. Show activates the panel and hands
 * ListControl a callback that runs ShowData. ShowData reads four costs from the current school and
 * writes a total row, then one row per cost. Each row uses the shared index and adds its own
 * height to the running height, and both are passed back through the ref parameters. OnCloseClick
 * hides the panel and runs whatever callback the latest Show stored.
 */
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SheetControl : MonoBehaviour
{
	public Text TitleText;
	public ListControl ListControl;

	private UnityAction _close_event;

	// Use this for initialization
	void Awake ()
	{
        _close_event = null;
	}

	public void Show(int month, UnityAction close_event)
	{
        gameObject.SetActive(true);

        _close_event = close_event;

        ListControl.LoadData(delegate(ref int index, ref float height)
        {
            ShowData(month, ref index, ref height);
        });
	}

	public void Hide() 
	{
        gameObject.SetActive(false);
	}

	public void OnCloseClick()
	{
		Hide ();

		if (_close_event != null)
		{
			_close_event();
		}
	}

    private void ShowData(int month, ref int index, ref float height)
    {
        TitleText.text = month + "月支出";

        SchoolInfo school_info = StageManager.Instance.SchoolInfo;
        int wage_cost = school_info.TeacherInfo.TotalWage();
        int hardware_keep = school_info.HardwareInfo.GetKeepFee();
        int school_live = school_info.GetLiveFee(month);
        int loan_fee = school_info.GetLoanFee();

        // The total row is the sum of the four fees and takes index 0; e.g. fees of 500, 100, 200
        // and 0 give 800.
        ShowItem(index, "总计", wage_cost + hardware_keep + school_live + loan_fee, ref height);
        index++;

        ShowItem(index, "教师工资", wage_cost, ref height);
        index++;

        ShowItem(index, "维护费用", hardware_keep, ref height);
        index++;

        ShowItem(index, "生活费用", school_live, ref height);
        index++;

        ShowItem(index, "归还贷款", loan_fee, ref height);
        index++;
    }

    private void ShowItem(int index, string name, int fee, ref float height)
    {
        Transform item = ListControl.GetChild(index, "Prefab/SheetItem");
        item.GetChild(0).GetComponent<Text>().text = name;
        item.GetChild(1).GetComponent<Text>().text = CommonTool.ValueToCStr(fee);

        item.gameObject.SetActive(true);
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
