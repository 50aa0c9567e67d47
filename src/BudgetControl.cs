/*
 * Shows a month-by-month budget forecast for the school and a prompt saying whether current money
 * covers it. Show activates the panel, stores a close callback and passes ShowData to
 * ListControl.LoadData. ShowData projects each month from the current one up to the configured
 * BudgetMonth, wrapping into the next year when that month has already passed, and writes one row
 * per month through ShowItem. OnCloseClick hides the panel and then runs the callback given to the
 * latest Show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using System.Collections.Generic;

public class BudgetControl : MonoBehaviour
{
    public Text PromptText;
    public ListControl ListControl;
    /// <summary>
    /// Callback from the latest Show; cleared in Awake and invoked on a close click only when
    /// non-null.
    /// </summary>
    private UnityAction _close_event;

    // Use this for initialization
    private void Awake()
    {
        _close_event = null;
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        // ShowData advances index by one per row and adds each row's height to height, both by
        // reference.
        ListControl.LoadData(ShowData);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();
        // Hide runs first, so the callback runs with the panel already inactive.
        if (_close_event != null)
            _close_event();
    }

    /// <summary>
    /// total_money is cumulative and never reset between months or across the year boundary, so the
    /// shortfall check compares all spending from now through that month against Money, not a
    /// single month's cost.
    /// </summary>
    void ShowData(ref int index, ref float height)
    {
        // Student counts per grade are taken once and reused for every month; a grade key in a
        // month's grade_days that is missing here makes the lookup in the cost loop throw
        // KeyNotFoundException.
        Dictionary<int, int> grade2students = new Dictionary<int, int>();
        // BudgetMonth is a month number, used like CurrentMonth as a key into SchoolMonths.
        int target = ConfManager.Instance.SchoolParams["BudgetMonth"];
        SchoolInfo school_info = StageManager.Instance.SchoolInfo;
        SchoolMonth school_month;
        foreach (StudentGrade grade in ConfManager.Instance.StudentGrade2s)
            grade2students[grade.grade] = school_info.StudentInfo.GradeCount(grade.grade, true);

        int monthcost = 0;
        int repaid_loan = 0;
        bool is_short = false;
        long left_money = school_info.Money;
        int totalloan = school_info.RestLoan;
        int totalmonthloan = school_info.MonthLoan;
        // Wage and upkeep are read once and charged unchanged in every projected month.
        int totalwage = school_info.TeacherInfo.TotalWage();
        int totalkeep = school_info.HardwareInfo.GetKeepFee();
        string sloanmonth = CommonTool.ValueToCStr(totalmonthloan);
        string swage = CommonTool.ValueToCStr(totalwage);
        string skeep = CommonTool.ValueToCStr(totalkeep);
        int live_fee = ConfManager.Instance.SchoolParams["LiveFee"];
        // When the target month is now or still ahead, the projection stays in this year, e.g.
        // current 3 and target 7 give rows 3 to 7; otherwise current 9 and target 7 give 9 to 12,
        // then 1 to 7 of the next year.
        if (school_info.TimeManager.CurrentMonth <= target)
        {
            long total_money = 0;
            string sloan;
            int year = school_info.TimeManager.CurrentYear;
            for (int i = school_info.TimeManager.CurrentMonth; i <= target; i++)
            {
                monthcost = 0;
                school_month = ConfManager.Instance.SchoolMonths[i];
                foreach (KeyValuePair<int, int> kv in school_month.grade_days)
                {
                    // Living cost is days times students times LiveFee per grade, e.g. 20 days, 30
                    // students and a fee of 5 add 3000 for that grade.
                    monthcost += kv.Value * grade2students[kv.Key] * live_fee;
                }

                // The full monthly instalment is charged while enough loan remains, then the
                // remainder once, then nothing: with RestLoan 250 and MonthLoan 100 the rows show
                // 100, 100, 50, then 0.
                if (totalloan - repaid_loan >= totalmonthloan)
                {
                    total_money += totalmonthloan;
                    repaid_loan += totalmonthloan;
                    sloan = sloanmonth;
                }
                else if (totalloan - repaid_loan > 0)
                {
                    total_money += totalloan - repaid_loan;
                    sloan = CommonTool.ValueToCStr(totalloan - repaid_loan);
                    repaid_loan = totalloan;
                }
                else
                {
                    sloan = "0";
                }
                total_money += monthcost;
                total_money += totalwage;
                total_money += totalkeep;

                // Only the first month that overspends sets the warning, and it also stops the
                // closing "good" message.
                if ((!is_short) && total_money > left_money)
                {
                    is_short = true;
                    PromptText.text = string.Format(ConfManager.Instance.PromptKeys["BudgetBad"], "今", i);
                }
                // The row label joins year and month without padding, e.g. year 5 and month 3 give
                // "5-3".
                ShowItem(index, year + "-" + i, swage, skeep, CommonTool.ValueToCStr(monthcost), sloan, ref height);
                index += 1;
            }
            if (!is_short)
            {
                // left_money minus total_money is what remains after the target month if nothing
                // ran short.
                PromptText.text = string.Format(ConfManager.Instance.PromptKeys["BudgetGood"], "今", target, CommonTool.ValueToCStr(left_money - total_money));
            }
        }
        else
        {
            long total_money = 0;
            string sloan;
            int year = school_info.TimeManager.CurrentYear;
            // The rest of this year is shown through month 12 before wrapping.
            for (int i = school_info.TimeManager.CurrentMonth; i <= 12; i++)
            {
                monthcost = 0;
                school_month = ConfManager.Instance.SchoolMonths[i];
                foreach (KeyValuePair<int, int> kv in school_month.grade_days)
                {
                    monthcost += kv.Value * grade2students[kv.Key] * live_fee;
                }

                if (totalloan - repaid_loan >= totalmonthloan)
                {
                    total_money += totalmonthloan;
                    repaid_loan += totalmonthloan;
                    sloan = sloanmonth;
                }
                else if (totalloan - repaid_loan > 0)
                {
                    total_money += totalloan - repaid_loan;
                    sloan = CommonTool.ValueToCStr(totalloan - repaid_loan);
                    repaid_loan = totalloan;
                }
                else
                {
                    sloan = "0";
                }
                total_money += monthcost;
                total_money += totalwage;
                total_money += totalkeep;

                if ((!is_short) && total_money > left_money)
                {
                    is_short = true;
                    PromptText.text = string.Format(ConfManager.Instance.PromptKeys["BudgetBad"], "今", i);
                }
                ShowItem(index, year + "-" + i, swage, skeep, CommonTool.ValueToCStr(monthcost), sloan, ref height);
                index += 1;
            }

            // Only the year changes here; repaid_loan, is_short and total_money carry over from
            // the first loop, so repayment and the running total continue across the year
            // boundary.
            year++;
            for (int i = 1; i <= target; i++)
            {
                monthcost = 0;
                school_month = ConfManager.Instance.SchoolMonths[i];
                foreach (KeyValuePair<int, int> kv in school_month.grade_days)
                {
                    monthcost += kv.Value * grade2students[kv.Key] * live_fee;
                }

                if (totalloan - repaid_loan >= totalmonthloan)
                {
                    total_money += totalmonthloan;
                    repaid_loan += totalmonthloan;
                    sloan = sloanmonth;
                }
                else if (totalloan - repaid_loan > 0)
                {
                    total_money += totalloan - repaid_loan;
                    sloan = CommonTool.ValueToCStr(totalloan - repaid_loan);
                    repaid_loan = totalloan;
                }
                else
                {
                    sloan = "0";
                }
                total_money += monthcost;
                total_money += totalwage;
                total_money += totalkeep;

                if ((!is_short) && total_money > left_money)
                {
                    is_short = true;
                    // Same warning as in the current-year pass, but with the other first format
                    // argument, used for the following year.
                    PromptText.text = string.Format(ConfManager.Instance.PromptKeys["BudgetBad"], "明", i);
                }
                ShowItem(index, year + "-" + i, swage, skeep, CommonTool.ValueToCStr(monthcost), sloan, ref height);
                index += 1;
            }

            if (!is_short)
            {
                // The closing message here uses the next-year argument and the total from both
                // loops.
                PromptText.text = string.Format(ConfManager.Instance.PromptKeys["BudgetGood"], "明", target, CommonTool.ValueToCStr(left_money - total_money));
            }
        }
    }

    void ShowItem(int index, string time, string wage_cost, string keep_cost, string live_cost, string loan_cost, ref float height)
    {
        // Fetches the row for this index from ListControl, naming the BudgetItem prefab path.
        Transform item = ListControl.GetChild(index, "Prefab/BudgetItem");
        // The prefab's children are read by position: time, wage, upkeep, living cost, loan;
        // reordering them puts values under the wrong columns.
        item.GetChild(0).GetComponent<Text>().text = time;
        item.GetChild(1).GetComponent<Text>().text = wage_cost;
        item.GetChild(2).GetComponent<Text>().text = keep_cost;
        item.GetChild(3).GetComponent<Text>().text = live_cost;
        item.GetChild(4).GetComponent<Text>().text = loan_cost;

        item.gameObject.SetActive(true);
        // Each row's sizeDelta.y is added so the caller gets the total height of all rows written.
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
