using System;
using System.Linq;
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoneyTests
{
    // Answers what is open, then brings on the bill of the month's end, confirmed, with only `money` left.
    private static PopupControl BillWith(long money, int month)
    {
        Play.Settle(1);
        SchoolInfo school = Play.Stage.SchoolInfo;
        Play.Stage.TimeManager.Init(1, month, 31);
        school.ExpendFlag = true;
        school.DecreaseMoney(school.Money - money);
        return Play.Until(p => p.TitleText.text == "每月支出", 1);
    }

    // The 25th warns of the bill, with the budget at hand; the 1st brings it, with last month's sheet, and pays it.
    [Fact]
    public void MonthEndBillIsWarnedShownAndPaid()
    {
        Play.Start();
        Play.NewSchool("一中");
        SchoolInfo school = Play.Stage.SchoolInfo;
        var popup = Play.Until(p => p.TitleText.text == "月底支出", 30);
        Assert.Equal("校长大人:\n\u3000\u30007月的工资和各项费用将在下月初支付，请确认资金充足。", popup.ContentText.text);
        Play.Click(popup.LeftButton.transform);             // the budget opens over the warning
        Assert.True(Play.Stage.BudgetPanel.activeSelf);
        Play.Stage.BudgetPanel.GetComponent<BudgetControl>().OnCloseClick();
        Play.Click(popup.RightButton.transform);            // confirmed: the bill comes on the 1st
        Assert.True(school.ExpendFlag);

        popup = Play.Until(p => p.TitleText.text == "每月支出", 10);
        long[] fees = { school.TeacherInfo.TotalWage(), school.HardwareInfo.GetKeepFee(), school.GetLiveFee(7), 0 };
        Assert.EndsWith("合计" + CommonTool.ValueToCStr(fees.Sum()) + "。", popup.ContentText.text);
        Play.Click(popup.LeftButton.transform);             // July's sheet: the total, then each fee
        var sheet = Play.Stage.SheetPanel.GetComponent<SheetControl>();
        Assert.Equal("7月支出", sheet.TitleText.text);
        var rows = sheet.ListControl.transform.Cast<Transform>().Where(row => row.gameObject.activeSelf);
        Assert.Equal(new[] { "总计", "教师工资", "维护费用", "生活费用", "归还贷款" }, rows.Select(row => row.GetChild(0).GetComponent<Text>().text));
        Assert.Equal(new[] { fees.Sum() }.Concat(fees).Select(fee => CommonTool.ValueToCStr(fee)), rows.Select(row => row.GetChild(1).GetComponent<Text>().text));
        sheet.OnCloseClick();

        long money = school.Money;
        Play.Click(popup.RightButton.transform);
        Assert.Equal(money - fees.Sum(), school.Money);
        Assert.False(school.ExpendFlag);
        Assert.False(Play.Stage.PopupPanel.activeSelf);
    }

    // A bill over the money offers a loan, then payment; with the loan still running the next one can only
    // end the game.
    [Fact]
    public void ShortMonthTakesLoanThenBreaks()
    {
        Play.Start();
        Play.NewSchool("一中");
        SchoolInfo school = Play.Stage.SchoolInfo;
        var popup = BillWith(1000, 7);                      // too little to pay: a loan is offered
        Assert.False(popup.RightButton.gameObject.activeSelf);
        Assert.Equal("申请贷款", Play.Label(popup.MiddleButton));
        Play.Click(popup.MiddleButton.transform);
        var loan = Play.Stage.LoanPanel.GetComponent<LoanControl>();
        Assert.Equal("500000", loan.LoanText.text);
        Assert.Equal("43750", loan.RepayText.text);                 // 500000 and 5% over 12 months
        loan.OnConfirmClick();
        Assert.Equal(501000, school.Money);
        Assert.Equal(-10, school.Repute);
        Play.Click(popup.RightButton.transform);            // paid now, with the first instalment
        Assert.Equal(525000 - 43750, school.RestLoan);
        Assert.False(school.ExpendFlag);

        popup = BillWith(1000, 8);                          // short again with the loan running: bankruptcy
        Assert.Equal("宣告破产", Play.Label(popup.MiddleButton));
        Play.Click(popup.MiddleButton.transform);
        Assert.True(school.Break);
        Assert.Equal(StageState.Init, Play.Stage.State);
        var over = Play.Stage.OverPanel.GetComponent<OverControl>();
        Assert.StartsWith("一中高中于1年9月1日破产\n历经0载\n", over.ContentText.text);
        over.OnExitClick();
        Assert.True(Play.Game.StartPanel.activeSelf);
    }
}
