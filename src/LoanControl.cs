/*
 * Runs the loan dialog. Show fills the year dropdown from ConfManager.SchoolLoans and previews the
 * first term. OnValueChanged works out the monthly repayment, the principal and the reputation
 * cost for the chosen term. OnConfirmClick repeats the same arithmetic and then starts the loan on
 * SchoolInfo. The dropdown index is used directly as the SchoolLoans index, so the option order
 * must match that list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

public class LoanControl : MonoBehaviour
{
    public Text RepayText;
    public Text LoanText;
    public Text EffectPrompt;
    public Text PromptText;
    public Dropdown YearDrop;

    /// <summary>
    /// Callback stored by Show and invoked after confirm or cancel. It is null until Show runs, so
    /// closing earlier invokes nothing.
    /// </summary>
    private UnityAction _close_event;

    private void Awake()
    {
        _close_event = null;
    }

    /// <summary>
    /// 更新时间滚动条
    /// </summary>
    private void InitYearDrop()
    {
        // Lets only the first option set the default selection and the caption.
        bool first = false;
        // Clearing first stops options from piling up across repeated Show calls.
        YearDrop.options.Clear();

        int level = StageManager.Instance.SchoolInfo.Level;
        foreach (SchoolLoan loan in ConfManager.Instance.SchoolLoans)
        {
            var option = new Dropdown.OptionData();
            option.text = loan.year.ToString();
            YearDrop.options.Add(option);

            if (false == first)
            {
                first = true;
                YearDrop.value = 0;
                // The caption is set by hand so it shows the first year and OnValueChanged's
                // empty-caption guard passes.
                YearDrop.captionText.text = option.text;
            }
        }
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        InitYearDrop();
        // Previews index 0, matching the default selection made by InitYearDrop.
        OnValueChanged(0);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnValueChanged(int value)
    {
        // An empty caption means no option was applied, so this returns before indexing
        // SchoolLoans.
        if (string.Empty == YearDrop.captionText.text)
        {
            return;
        }

        SchoolLoan loan = ConfManager.Instance.SchoolLoans[value];
        SchoolLevel level = ConfManager.Instance.SchoolLevels[StageManager.Instance.SchoolInfo.Level];

        int money = level.loan_money;
        // The interest is loan.rate percent of the level's loan amount, truncated to an int.
        int interest = (int)(money * loan.rate / 100f);
        int months = loan.year * 12;

        // Ceiling division without floats. Example: money 10000 and rate 5 give interest 500; year
        // 1 gives 12 months; (10500 - 1) / 12 + 1 = 875, and 875 * 12 = 10500. loan.year must be
        // positive, or this divides by zero.
        int repay = (money + interest - 1) / months + 1;

        RepayText.text = repay.ToString();
        LoanText.text = money.ToString();
        EffectPrompt.text = "名声下降" + level.loan_repute;
    }

    public void OnConfirmClick()
    {
        var info = StageManager.Instance.SchoolInfo;
        // When CanLoan refuses, the prompt is shown and the panel stays open with nothing changed.
        if (false == info.CanLoan())
        {
            PromptText.text = "请先还完现有贷款！";
            PromptText.gameObject.SetActive(true);
            return;
        }

        // Reads the current dropdown selection, so the loan matches the term the user sees.
        SchoolLoan loan = ConfManager.Instance.SchoolLoans[YearDrop.value];
        SchoolLevel level = ConfManager.Instance.SchoolLevels[info.Level];

        int money = level.loan_money;
        int interest = (int)(money * loan.rate / 100f);
        int months = loan.year * 12;

        money += interest;
        // The same ceiling as the preview, so the confirmed installment equals the displayed one.
        int repay = (money - 1) / months + 1;

        // LoanStart receives the total owed including interest, while IncreaseMoney below credits
        // only the principal.
        info.LoanStart(money, repay);
        info.DecreaseRepute(level.loan_repute);
        info.IncreaseMoney(level.loan_money);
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
