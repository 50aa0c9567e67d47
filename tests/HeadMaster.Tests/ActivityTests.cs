using System;
using HeadMaster.Conf;
using HeadMaster.Data;
using Xunit;

public class ActivityTests
{
    // A new school, its guide clicked through, on the given date.
    private static SchoolInfo School(int month, int day)
    {
        Play.Start();
        Play.NewSchool("一中");
        Play.Stage.TimeManager.Init(1, month, day);
        return Play.Stage.SchoolInfo;
    }

    // The activity screen, opened from the menu: the state column of its rows.
    private static string[] Actives()
    {
        Play.Handle.OnActiveClick();
        string[] states = Play.Column(Play.Handle.ActiveControl.ListControl, 2);
        Play.Handle.ActiveControl.OnCloseClick();
        return states;
    }

    // Activities are asked on their ask day and held (or missed) on their hold day.
    [Fact]
    public void ActivityAskedThenHeld()
    {
        SchoolInfo info = School(9, 4);
        Play.Until(p => p.TitleText.text == "教师节慰问", 11).LeftButton.onClick.Invoke();
        PopupControl hold = Play.Until(p => p.TitleText.text == "教师节慰问", 11);
        int feel = info.TeacherFeel;
        Assert.EndsWith("教师节没有慰问，老师们有些失落。", hold.ContentText.text);
        hold.MiddleButton.onClick.Invoke();
        Assert.Equal(feel - 5, info.TeacherFeel);

        PopupControl ask = Play.Until(p => p.TitleText.text == "校庆", 11);
        Assert.EndsWith("1年校庆将至，举办需要5万，是否举办？", ask.ContentText.text);
        info.DecreaseMoney(info.Money - 1000);
        ask.RightButton.onClick.Invoke();
        Assert.Equal("资金不足！", ask.PromptText.text);
        info.IncreaseMoney(100000);
        ask.RightButton.onClick.Invoke();
        Assert.Equal(51000, info.Money);
        Assert.Equal(new[] { "未参加", "已报名", "未参加", "未参加" }, Actives());

        Play.Until(p => p.TitleText.text == "校庆", 11).MiddleButton.onClick.Invoke();
        Assert.Equal(new[] { "未参加", "剩余1天", "未参加", "未参加" }, Actives());
    }

    // Cohorts of 20 students of the skill each, enrolled and moved up the given number of years.
    private static void Cohorts(SchoolInfo info, int cohorts, int years, params StudentSkill[] skills)
    {
        for (int year = 0; year < years; year++)
        {
            if (year < cohorts)
            {
                info.StudentInfo.EnterEnroll();
                info.StudentInfo.GetGradeInfo(0).SetQualtPoint(100);
                foreach (StudentSkill skill in skills)
                {
                    info.StudentInfo.AppendStudent(0, 1, skill, 20);
                }
            }
            info.StudentInfo.EnterNewYear();
        }
    }

    // A contest is announced to the grades it lists and credits those grades when it ends, each with no more
    // winners than it sent. Winners are drawn anew each end day (none: no result), so it is played until three
    // results have come.
    [Fact]
    public void ContestBeginsThenEndsForItsGrades()
    {
        SchoolInfo info = School(3, 14);
        Cohorts(info, 3, 3, StudentSkill.Math);
        info.StudentInfo.RemoveStudent(1, 1, StudentSkill.Math, 18);
        info.StudentInfo.RemoveStudent(2, 1, StudentSkill.Math, 18);
        for (int i = 0; i < 4; i++)
        {
            info.TeacherInfo.AppendTeacher(3, (int)StudentSkill.Math, -44);
        }
        PopupControl begin = Play.Until(p => p.TitleText.text == "竞赛报名", 11);
        Assert.EndsWith("0-1学年全国数学联赛开始了，我校共有4名学生参赛，其中高一2名、高二2名。", begin.ContentText.text);
        begin.MiddleButton.onClick.Invoke();

        Func<bool> result = () => Play.Stage.PopupPanel.activeSelf && Play.Popup.TitleText.text == "竞赛结果";
        for (int round = 0, results = 0; results < 3; round++)
        {
            Assert.True(round < 30, "too few contest results");
            Play.Stage.TimeManager.Init(1, 4, 14);
            Play.Days(1);
            while (Play.Stage.State == StageState.Popup && !result())
            {
                Play.Answer();
                Play.Frames(1);
            }
            if (!result())
            {
                continue;
            }
            int first = info.StudentInfo.GetGradeInfo(1).CTestData.GetCount(1);
            int second = info.StudentInfo.GetGradeInfo(2).CTestData.GetCount(1);
            Play.Popup.MiddleButton.onClick.Invoke();
            first = info.StudentInfo.GetGradeInfo(1).CTestData.GetCount(1) - first;
            second = info.StudentInfo.GetGradeInfo(2).CTestData.GetCount(1) - second;
            Assert.InRange(first, 0, 2);
            Assert.InRange(second, 0, 2);
            Assert.EndsWith("0-1学年全国数学联赛结束，我校" + (first + second) + "名学生获得一等奖！", Play.Popup.ContentText.text);
            results++;
        }
        Assert.Equal(0, info.StudentInfo.GetGradeInfo(3).CTestData.GetCount(1));
    }

    // Graduates with a skill bring medals (listed on the achievement screen) and stories.
    [Fact]
    public void GraduatesBringMedalsAndStories()
    {
        SchoolInfo info = School(8, 7);
        Cohorts(info, 1, 4, StudentSkill.Sport, StudentSkill.Math);
        PopupControl medal = Play.Until(p => p.TitleText.text == "校友荣誉", 11);
        Assert.EndsWith("我校校友获得奥运冠军，为母校争了光！", medal.ContentText.text);
        medal.MiddleButton.onClick.Invoke();
        PopupControl story = Play.Until(p => p.TitleText.text == "校友故事", 11);
        Assert.EndsWith("喜讯：校友成为著名数学家。", story.ContentText.text);
        story.MiddleButton.onClick.Invoke();
        Assert.True(info.StudentInfo.StoryData.IsExist(1));

        Play.Stage.TimeManager.Init(2, 8, 7);
        Play.Until(p => p.TitleText.text == "校友荣誉", 11).MiddleButton.onClick.Invoke();
        Play.Handle.OnAchieveClick();
        Assert.Equal(new[] { "奥运冠军" }, Play.Column(Play.Handle.AchieveControl.ListControl, 0));
        Assert.Equal(new[] { "2" }, Play.Column(Play.Handle.AchieveControl.ListControl, 1));
    }
}
