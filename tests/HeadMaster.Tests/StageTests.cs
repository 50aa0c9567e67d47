using System.Linq;
using System.Threading.Tasks;
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
    private const string Salute = "校长大人:\n\u3000\u3000";

    // The bar shows the date, money, level and prestige, staff and pupils; the ticker puts warnings first, in red.
    [Fact]
    public void HudFollowsTheSchool()
    {
        Play.Start();
        Play.NewSchool("一中");
        ShowControl show = Play.Stage.ShowControl;
        Text prompt = show.PromptObj.GetComponent<Text>();
        Assert.Equal(ConfManager.Instance.PromptMsgs[0].info, prompt.text);
        Assert.Equal(Color.black, prompt.color);

        Play.Days(30);                                      // July: staff hired, pupils enrolled
        SchoolInfo school = Play.Stage.SchoolInfo;
        int office = ConfManager.Instance.HardwareKinds[2].capacity * school.HardwareInfo.GetHardwareCount(2, true);
        while (school.TeacherInfo.TotalCount <= office)
        {
            school.TeacherInfo.AppendTeacher(1, 1, -30);   // more staff than the office holds
        }
        Play.Days(1);                                       // a new month: its shortages go to the ticker
        Assert.Equal(new[] { "1", "8", "1" }, new[] { show.YearText.text, show.MonthText.text, show.DayText.text });
        Assert.NotEqual(1000000, school.Money);
        Assert.Equal(CommonTool.ValueToCStr(school.Money), show.MoneyText.text);
        Assert.Equal("普通高中（" + school.Prestige + "）", show.SchoolText.text);
        Assert.Equal(school.TeacherInfo.TotalCount + "人", show.TeacherText.text);
        Assert.True(school.StudentInfo.TotalCount1 > 0);
        Assert.Equal(school.StudentInfo.TotalCount1 + "人", show.StudentText.text);

        string warning = string.Format(ConfManager.Instance.PromptKeys["HardwareWarn1"], "办公楼");
        for (int frame = 0; prompt.text != warning; frame++)
        {
            Assert.True(frame < 600, "no office warning");
            Play.Frames(1);
        }
        Assert.Equal(Color.red, prompt.color);

        // With every message switched off the ticker shows none, and the frame still ends.
        foreach (PromptMsg msg in ConfManager.Instance.PromptMsgs)
        {
            msg.show = 0;
        }
        show.ResetPrompt();
        Assert.True(Task.Run(() => Play.Frames(1)).Wait(10000), "the ticker hangs");
        Assert.Equal(warning, prompt.text);
    }

    // One popup at a time: the clock waits on it, and the next comes PopupInter seconds after Finish.
    [Fact]
    public void PopupsComeOneAtATime()
    {
        Play.Start();
        Play.NewSchool("一中");
        var popup = Play.Stage.PopupPanel.GetComponent<PopupControl>();
        string first = popup.TitleText.text;                // the first of the first day's events
        Play.Frames(40);
        Assert.Equal(StageState.Popup, Play.Stage.State);
        Assert.Equal(10701, Play.Stage.TimeManager.EncodeTime());
        Assert.Equal(first, popup.TitleText.text);

        while (Play.Stage.PopupPanel.activeSelf)
        {
            Play.Answer();                                  // Finish: the next waits PopupInter seconds
        }
        int gap = (int)(Play.Stage.PopupInter * Application.targetFrameRate);
        Play.Frames(gap - 2);
        Assert.False(Play.Stage.PopupPanel.activeSelf);
        Assert.Equal(StageState.Popup, Play.Stage.State);
        Play.Frames(4);
        Assert.True(Play.Stage.PopupPanel.activeSelf);
        Assert.NotEqual(first, popup.TitleText.text);

        Play.Settle(1);                                     // the queue is empty: the clock goes on
        Assert.False(Play.Stage.PopupPanel.activeSelf);
        Play.Frames(Application.targetFrameRate + 1);
        Assert.Equal(10702, Play.Stage.TimeManager.EncodeTime());
    }

    // An incident comes up on its own, is refused for want of money, then paid; its result comes days later.
    [Fact]
    public void IncidentAppearsAndSettles()
    {
        Play.Start();
        Play.NewSchool("一中");
        SchoolInfo school = Play.Stage.SchoolInfo;
        var items = ConfManager.Instance.ThingItems.Values;
        var popup = Play.Until(p => items.Any(item => item.name == p.TitleText.text), 1000);
        ThingItem item = items.First(i => i.name == popup.TitleText.text);
        Assert.DoesNotContain("{", popup.ContentText.text);
        Assert.Equal(item.handle_right, Play.Label(popup.RightButton));

        long money = school.Money;
        school.DecreaseMoney(money - 1);                    // too little money: a prompt, the popup stays
        Play.Click(popup.RightButton.transform);
        Assert.Equal(ConfManager.Instance.PromptKeys["MoneyLess"], popup.PromptText.text);
        Assert.True(Play.Stage.PopupPanel.activeSelf);
        school.IncreaseMoney(money - 1);
        Play.Click(popup.RightButton.transform);
        Assert.Equal(money - item.use_money, school.Money);
        Assert.False(Play.Stage.PopupPanel.activeSelf);

        ThingResult result = ConfManager.Instance.ThingResult2s[item.id][1][0];   // the result of handling it
        popup = Play.Until(p => p.TitleText.text == item.name && !p.RightButton.gameObject.activeSelf, 20);
        Assert.DoesNotContain("{", popup.ContentText.text);
        Assert.Equal(result.middle, Play.Label(popup.MiddleButton));
        long value = school.GetValue(result.effect_type);
        Play.Click(popup.MiddleButton.transform);
        Assert.Equal(value + result.effect_value, school.GetValue(result.effect_type));
    }

    // The midterm shows the first grade's ranks and score bands, then offers the bonus.
    [Fact]
    public void MidtermShowsScoresThenBonus()
    {
        Play.Start();
        Play.NewSchool("一中");
        var popup = Play.Until(p => p.TitleText.text == "期中考试", 140);
        Assert.Equal(Salute + "1-2学年期中考试结束了，成绩已经公布。", popup.ContentText.text);
        Play.Click(popup.MiddleButton.transform);
        var score = Play.Stage.ScorePanel.GetComponent<ScoreControl>();
        ScoreData data = Play.Stage.SchoolInfo.StudentInfo.GetGradeInfo(1, false).ScoreData;
        Transform tabs = score.UpPanel.transform.GetChild(0);
        Assert.Equal("期中考试", score.TitleText.text);
        Assert.False(tabs.GetChild(0).gameObject.activeSelf);   // no third grade yet
        Assert.Equal("高一", tabs.GetChild(2).GetChild(0).GetComponent<Text>().text);
        Assert.True(data.ScoreRank.Count > 1);
        Assert.Equal(Enumerable.Range(1, data.ScoreRank.Count).Select(n => n.ToString()), Play.Column(score.LeftList, 0));
        Assert.Equal(data.ScoreRank.Select(s => s.ToString()), Play.Column(score.LeftList, 1));
        var bands = ConfManager.Instance.StudentScores;
        Assert.Equal(bands.Select(b => b.down + "-" + b.up), Play.Column(score.RightList, 0));
        Assert.Equal(bands.Select(b => data.ScoreDict[b.id].ToString()), Play.Column(score.RightList, 1));
        score.OnCloseClick();

        popup = Play.Until(p => p.TitleText.text == "考试奖励", 1);
        Assert.Equal(Salute + "期中考试成绩不错，按惯例发放奖金10000，是否发放？", popup.ContentText.text);
        SchoolInfo school = Play.Stage.SchoolInfo;
        long money = school.Money;
        int feel = school.StudentFeel;
        Play.Click(popup.RightButton.transform);
        Assert.Equal(money - 10000, school.Money);
        Assert.Equal(feel + 5, school.StudentFeel);
    }

    // Publicity lifts repute, prestige and the level; a loan's repute cost drops it, and the
    // drop names the new level.
    [Fact]
    public void LevelRisesWithPublicityAndDropsWithLoan()
    {
        Play.Start();
        Play.NewSchool("一中");
        Play.Settle(1);
        SchoolInfo school = Play.Stage.SchoolInfo;
        while (school.Prestige < 200)
        {
            school.TeacherInfo.AppendTeacher(3, 1, -45);   // staff enough for the next level but for repute
        }
        int prestige = school.Prestige;
        Play.Handle.OnDetailClick();
        StatusControl status = Play.Handle.StatusControl;
        status.OnSpreadClick();
        status.SpreadControl.UseInput.text = "200000";      // 200 repute: the next repute band, 100 prestige
        status.SpreadControl.OnConfirmClick();
        Assert.Equal(200, school.Repute);
        Assert.Equal(prestige + 100, school.Prestige);
        Assert.Equal(2, school.Level);
        Assert.Equal("重点高中（" + school.Prestige + "）", Play.Stage.ShowControl.SchoolText.text);
        var popup = Play.Until(p => p.TitleText.text == "学校升级", 1);
        Assert.Equal(Salute + "市教育局批准一中高中升为重点高中！", popup.ContentText.text);

        status.OnLoanClick();
        status.LoanControl.OnConfirmClick();                // costs 10 repute: back under the band
        Assert.Equal(1, school.Level);
        popup = Play.Until(p => p.TitleText.text == "学校降级", 1);
        Assert.Equal(Salute + "市教育局通知：一中高中由重点高中降为普通高中。", popup.ContentText.text);
    }
}
