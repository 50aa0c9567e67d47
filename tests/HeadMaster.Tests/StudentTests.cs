using System.Text.RegularExpressions;
using HeadMaster.Data;
using UnityEngine.UI;
using Xunit;

public class StudentTests
{
    private static PopupControl Popup
    {
        get { return Play.Stage.PopupPanel.GetComponent<PopupControl>(); }
    }

    // Plays on, answering every other popup, until a popup whose content holds the words is open.
    private static void Until(string words)
    {
        for (int frame = 0; !(Play.Stage.PopupPanel.activeSelf && Popup.ContentText.text.Contains(words)); frame++)
        {
            Assert.True(frame < 30 * 400, "no popup with " + words);
            Play.Answer();
            Play.Frames(1);
        }
    }

    private static int Number(string pattern)
    {
        return int.Parse(Regex.Match(Popup.ContentText.text, pattern).Groups[1].Value);
    }

    private static string Cell(ListControl list, int row, int column)
    {
        return list.transform.GetChild(row).GetChild(column).GetComponent<Text>().text;
    }

    // The plan screen refuses an empty, too large or unaffordable plan; applicants come in batches up to the
    // plan, and the plan is kept as a percent of the expected count.
    [Fact]
    public void EnrollmentAdmitsBatchesUpToThePlan()
    {
        Play.Start();
        Play.NewSchool("一中");
        SchoolInfo school = Play.Stage.SchoolInfo;
        Until("请制定招生计划");
        Play.Click(Popup.MiddleButton.transform);
        var enroll = Play.Stage.EnrollPanel.GetComponent<EnrollControl>();
        Assert.Equal("200", enroll.ActualText.text);
        enroll.OnHelpClick();
        Assert.Equal("2400", Cell(enroll.EhelpControl.ListControl, 1, 1));
        Assert.Equal("1000", Cell(enroll.EhelpControl.ListControl, 1, 2));

        enroll.PlanInput.text = "";
        enroll.OnConfirmClick();
        Assert.Equal("请先输入计划招收人数！", enroll.PromptText.text);
        enroll.PlanInput.text = "201";
        enroll.OnConfirmClick();
        Assert.Equal("计划招收人数不能超出限制哦！", enroll.PromptText.text);
        enroll.CostDrop.value = 1;
        enroll.OnValueChanged(1);
        long money = school.Money;
        school.DecreaseMoney(money - 1);
        enroll.PlanInput.text = "150";
        enroll.OnConfirmClick();
        Assert.Equal("资金不足！", enroll.PromptText.text);
        school.IncreaseMoney(money - 1);
        int expect = int.Parse(enroll.ExpectText.text);
        enroll.OnConfirmClick();
        Assert.False(enroll.gameObject.activeSelf);
        Assert.Equal(money - 50000, school.Money);
        Assert.Equal((int)(150 * 100f / expect + 0.5f), school.EnrollInfo.EnrollRatio);

        Until("名新生报名");
        int count = Number(@"(\d+)名新生");
        money = school.Money;
        Play.Click(Popup.RightButton.transform);
        Assert.Equal(count, school.StudentInfo.GradeCount(0));
        Assert.Equal(money + Number(@"择校费(\d+)"), school.Money);
        Until("名新生报名");
        Play.Click(Popup.LeftButton.transform);
        Assert.Equal(count, school.StudentInfo.GradeCount(0));

        Until("招生结束");
        Assert.Equal(150, school.StudentInfo.GradeCount(0));
        Play.Click(Popup.MiddleButton.transform);
        Assert.InRange(school.EnrollInfo.GradePlan(1), 147, 153);
        Assert.InRange(school.EnrollInfo.GradeTarget(1, false), 147, 153);
    }
}
