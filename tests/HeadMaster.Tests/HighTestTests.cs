using System.Text.RegularExpressions;
using HeadMaster.Data;
using UnityEngine.UI;
using Xunit;

public class HighTestTests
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

    private static string Cell(ListControl list, int row, int column)
    {
        return list.transform.GetChild(row).GetChild(column).GetComponent<Text>().text;
    }

    // A school in its fourth year, the week before the gaokao, with three grades of 30 ordinary, 20 good
    // and 10 top students each.
    private static GradeInfo Graduates()
    {
        Play.Start();
        Play.NewSchool("一中");
        StudentInfo students = Play.Stage.SchoolInfo.StudentInfo;
        for (int year = 1; year <= 3; year++)
        {
            students.EnterEnroll();
            students.AppendStudent(0, 1, StudentSkill.None, 30);
            students.AppendStudent(0, 2, StudentSkill.None, 20);
            students.AppendStudent(0, 3, StudentSkill.None, 10);
            students.EnterNewYear();
        }
        Play.Stage.TimeManager.Init(4, 6, 1);
        return students.GetGradeInfo(3);
    }

    // The gaokao opens with the count of candidates, and once over the third grade leaves the school's count.
    [Fact]
    public void GaokaoBeginsAndEnds()
    {
        GradeInfo grade = Graduates();
        Until("高考开始了");
        Assert.Equal("校长大人:\n\u3000\u30003-4学年高考开始了，共有考生60名，其中尖子生10名、优秀生20名。", Popup.ContentText.text);
        Play.Click(Popup.MiddleButton.transform);
        Assert.Equal(HTestState.In, grade.HTestData.State);

        Until("高考结束了");
        int count = Play.Stage.SchoolInfo.StudentInfo.TotalCount1;
        Play.Click(Popup.MiddleButton.transform);
        Assert.Equal(HTestState.Over, grade.HTestData.State);
        Assert.Equal(count - 60 + "人", Play.Stage.ShowControl.StudentText.text);
    }

    // A top scorer's publicity offer names the score and, refused while money is short, buys repute.
    [Fact]
    public void TopScorerIsPublicised()
    {
        GradeInfo grade = Graduates();
        grade.HTestData.First = true;
        SchoolInfo school = Play.Stage.SchoolInfo;
        Until("夺得全省状元");
        Assert.Contains("以" + grade.HTestData.ScoreRank[0] + "分", Popup.ContentText.text);
        long money = school.Money;
        int repute = school.Repute;
        school.DecreaseMoney(money);
        Play.Click(Popup.RightButton.transform);
        Assert.Equal("资金不足！", Popup.PromptText.text);
        school.IncreaseMoney(money);
        Play.Click(Popup.RightButton.transform);
        Assert.Equal(money - 50000, school.Money);
        Assert.Equal(repute + 50, school.Repute);
    }

    // The score panel shows the school year, the candidates, the top ten and the count per score band.
    [Fact]
    public void GaokaoScoresShowOnTheScorePanel()
    {
        GradeInfo grade = Graduates();
        Until("高考成绩公布了");
        Play.Click(Popup.MiddleButton.transform);
        var score = Play.Stage.ScorePanel.GetComponent<ScoreControl>();
        Assert.Equal("3-4学年高考成绩", score.TitleText.text);
        Assert.Equal("参加高考人数为:60", score.MsgPanel.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("1", Cell(score.LeftList, 0, 0));
        Assert.Equal(grade.HTestData.ScoreRank[9].ToString(), Cell(score.LeftList, 9, 1));
        int total = 0;
        for (int row = 0; row < 4; row++)
        {
            total += int.Parse(Cell(score.RightList, row, 1));
        }
        Assert.Equal(60, total);
        score.OnCloseClick();
        Assert.False(Play.Stage.PopupPanel.activeSelf);
    }

    // Results name the top universities' admissions, then the admission panel lists each admission level.
    [Fact]
    public void GaokaoResultsListAdmissions()
    {
        GradeInfo grade = Graduates();
        grade.SetQualtPoint(1000);

        Until("被名校录取");
        int elite = grade.HTestData.UnivDict[1] + grade.HTestData.UnivDict[2];
        Assert.InRange(elite, 1, 10);
        Assert.Contains("清华大学" + grade.HTestData.UnivDict[1] + "人", Popup.ContentText.text);
        Play.Click(Popup.MiddleButton.transform);

        Until("高考录取结果公布了");
        Play.Click(Popup.MiddleButton.transform);
        var admit = Play.Stage.AdmitPanel.GetComponent<AdmitControl>();
        Assert.Equal("一本", Cell(admit.ListControl, 0, 0));
        Assert.Equal(grade.HTestData.AdmitDict[1].ToString(), Cell(admit.ListControl, 0, 1));
        Assert.Equal("二本", Cell(admit.ListControl, 1, 0));
        Assert.Equal(grade.HTestData.AdmitDict[2].ToString(), Cell(admit.ListControl, 1, 1));
        Assert.InRange(grade.HTestData.AdmitDict[1], elite, 60);
        admit.OnCloseClick();
        Assert.False(Play.Stage.PopupPanel.activeSelf);
    }

    // After the results the authority pays a bonus per admission, the staff and students' bonus, raised for a
    // top scorer, is paid once there is money for it, and publicity raises repute by the admissions.
    [Fact]
    public void GaokaoResultsBringBonuses()
    {
        GradeInfo grade = Graduates();
        grade.HTestData.First = true;
        SchoolInfo school = Play.Stage.SchoolInfo;

        Until("主管部门为高考成绩奖励学校");
        long money = school.Money;
        Play.Click(Popup.MiddleButton.transform);
        int first = grade.HTestData.AdmitDict[1];
        int second = grade.HTestData.AdmitDict[2];
        Assert.Equal(money + 50000 + first * 2000 + second * 500, school.Money);

        Until("给师生发放奖金");
        money = school.Money;
        int feel = school.StudentFeel;
        school.DecreaseMoney(money);
        Play.Click(Popup.RightButton.transform);
        Assert.Equal("资金不足！", Popup.PromptText.text);
        school.IncreaseMoney(money);
        Play.Click(Popup.RightButton.transform);
        Assert.Equal(money - 120000, school.Money);
        Assert.Equal(feel + 15, school.StudentFeel);

        Until("宣传今年的高考喜报");
        int repute = school.Repute;
        Play.Click(Popup.RightButton.transform);
        Assert.Equal(money - 150000, school.Money);
        Assert.Equal(repute + 10 + first + second / 2, school.Repute);
    }
}
