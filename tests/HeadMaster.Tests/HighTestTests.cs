using System.Text.RegularExpressions;
using HeadMaster.Data;
using UnityEngine.UI;
using Xunit;

public class HighTestTests
{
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
        Play.Until(p => p.ContentText.text.Contains("高考开始了"), 59);
        Assert.Equal("校长大人:\n\u3000\u30003-4学年高考开始了，共有考生60名，其中尖子生10名、优秀生20名。", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.Equal(HTestState.In, grade.HTestData.State);

        Play.Until(p => p.ContentText.text.Contains("高考结束了"), 59);
        int count = Play.Stage.SchoolInfo.StudentInfo.TotalCount1;
        Play.Click(Play.Popup.MiddleButton.transform);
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
        Play.Until(p => p.ContentText.text.Contains("夺得全省状元"), 59);
        Assert.Contains("以" + grade.HTestData.ScoreRank[0] + "分", Play.Popup.ContentText.text);
        long money = school.Money;
        int repute = school.Repute;
        school.DecreaseMoney(money);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal("资金不足！", Play.Popup.PromptText.text);
        school.IncreaseMoney(money);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(money - 50000, school.Money);
        Assert.Equal(repute + 50, school.Repute);
    }

    // The score panel shows the school year, the candidates, the top ten and the count per score band.
    [Fact]
    public void GaokaoScoresShowOnTheScorePanel()
    {
        GradeInfo grade = Graduates();
        Play.Until(p => p.ContentText.text.Contains("高考成绩公布了"), 59);
        Play.Click(Play.Popup.MiddleButton.transform);
        var score = Play.Stage.ScorePanel.GetComponent<ScoreControl>();
        Assert.Equal("3-4学年高考成绩", score.TitleText.text);
        Assert.Equal("参加高考人数为:60", score.MsgPanel.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("1", Play.Cell(score.LeftList, 0, 0));
        Assert.Equal(grade.HTestData.ScoreRank[9].ToString(), Play.Cell(score.LeftList, 9, 1));
        int total = 0;
        for (int row = 0; row < 4; row++)
        {
            total += int.Parse(Play.Cell(score.RightList, row, 1));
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

        Play.Until(p => p.ContentText.text.Contains("被名校录取"), 59);
        int elite = grade.HTestData.UnivDict[1] + grade.HTestData.UnivDict[2];
        Assert.InRange(elite, 1, 10);
        Assert.Contains("清华大学" + grade.HTestData.UnivDict[1] + "人", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);

        Play.Until(p => p.ContentText.text.Contains("高考录取结果公布了"), 59);
        Play.Click(Play.Popup.MiddleButton.transform);
        var admit = Play.Stage.AdmitPanel.GetComponent<AdmitControl>();
        Assert.Equal("一本", Play.Cell(admit.ListControl, 0, 0));
        Assert.Equal(grade.HTestData.AdmitDict[1].ToString(), Play.Cell(admit.ListControl, 0, 1));
        Assert.Equal("二本", Play.Cell(admit.ListControl, 1, 0));
        Assert.Equal(grade.HTestData.AdmitDict[2].ToString(), Play.Cell(admit.ListControl, 1, 1));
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

        Play.Until(p => p.ContentText.text.Contains("主管部门为高考成绩奖励学校"), 59);
        long money = school.Money;
        Play.Click(Play.Popup.MiddleButton.transform);
        int first = grade.HTestData.AdmitDict[1];
        int second = grade.HTestData.AdmitDict[2];
        Assert.Equal(money + 50000 + first * 2000 + second * 500, school.Money);

        Play.Until(p => p.ContentText.text.Contains("给师生发放奖金"), 59);
        money = school.Money;
        int feel = school.StudentFeel;
        school.DecreaseMoney(money);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal("资金不足！", Play.Popup.PromptText.text);
        school.IncreaseMoney(money);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(money - 120000, school.Money);
        Assert.Equal(feel + 15, school.StudentFeel);

        Play.Until(p => p.ContentText.text.Contains("宣传今年的高考喜报"), 59);
        int repute = school.Repute;
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(money - 150000, school.Money);
        Assert.Equal(repute + 10 + first + second / 2, school.Repute);
    }
}
