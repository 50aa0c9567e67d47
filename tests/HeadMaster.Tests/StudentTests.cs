using System.Text.RegularExpressions;
using HeadMaster.Data;
using Xunit;

public class StudentTests
{
    private static int Number(string pattern)
    {
        return int.Parse(Regex.Match(Play.Popup.ContentText.text, pattern).Groups[1].Value);
    }

    // The enrollment popup's plan screen, on a new school.
    private static EnrollControl PlanScreen()
    {
        Play.Start();
        Play.NewSchool("一中");
        Play.Until(p => p.ContentText.text.Contains("请制定招生计划"), 59);
        Play.Click(Play.Popup.MiddleButton.transform);
        return Play.Stage.EnrollPanel.GetComponent<EnrollControl>();
    }

    // The plan screen refuses an empty, too large or unaffordable plan, helps with the fees per level, and
    // keeps the plan as a percent of the expected count.
    [Fact]
    public void EnrollmentPlanIsCheckedAndKeptAsPercent()
    {
        EnrollControl enroll = PlanScreen();
        SchoolInfo school = Play.Stage.SchoolInfo;
        Assert.Equal("200", enroll.ActualText.text);
        enroll.OnHelpClick();
        Assert.Equal("2400", Play.Cell(enroll.EhelpControl.ListControl, 1, 1));
        Assert.Equal("1000", Play.Cell(enroll.EhelpControl.ListControl, 1, 2));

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
        enroll.OnConfirmClick();
        Assert.False(enroll.gameObject.activeSelf);
        Assert.Equal(money - 50000, school.Money);
        Assert.Equal((int)(15000f / int.Parse(enroll.ExpectText.text) + 0.5f), school.EnrollInfo.EnrollRatio);
    }

    // Applicants come in batches, each admitted with its fees or turned away, until the plan is full; the
    // intake's plan and target then stay what was planned.
    [Fact]
    public void EnrollmentAdmitsBatchesUpToThePlan()
    {
        EnrollControl enroll = PlanScreen();
        SchoolInfo school = Play.Stage.SchoolInfo;
        enroll.PlanInput.text = "150";
        enroll.OnConfirmClick();

        Play.Until(p => p.ContentText.text.Contains("名新生报名"), 59);
        int count = Number(@"(\d+)名新生");
        long money = school.Money + Number(@"择校费(\d+)");
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(count, school.StudentInfo.GradeCount(0));
        Assert.Equal(money, school.Money);
        Play.Until(p => p.ContentText.text.Contains("名新生报名"), 59);
        Play.Click(Play.Popup.LeftButton.transform);
        Assert.Equal(count, school.StudentInfo.GradeCount(0));

        Play.Until(p => p.ContentText.text.Contains("招生结束"), 59);
        Assert.Contains("共录取新生150名", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.Equal(150, school.StudentInfo.GradeCount(0));
        Assert.InRange(school.EnrollInfo.GradePlan(1), 147, 153);
        Assert.InRange(school.EnrollInfo.GradeTarget(1, false), 147, 153);
    }

    // A new school with a cohort of 40 about to start its second year, on the last day of the summer holiday.
    private static SchoolInfo LastHolidayDay()
    {
        Play.Start();
        Play.NewSchool("一中");
        SchoolInfo school = Play.Stage.SchoolInfo;
        school.StudentInfo.EnterEnroll();
        school.StudentInfo.AppendStudent(0, 1, StudentSkill.None, 40);
        school.StudentInfo.EnterNewYear();
        Play.Stage.TimeManager.Init(1, 8, 31);
        return school;
    }

    // The school year opens with tuition and a course panel per grade, refusing a lesson past the total or
    // below a subject's least; study from a subject stops growing at its study_max.
    [Fact]
    public void SchoolYearOpensWithCoursesPerGrade()
    {
        SchoolInfo school = LastHolidayDay();
        Play.Until(p => p.ContentText.text.Contains("学年开学了"), 59);
        long money = school.Money + Number(@"学费收入(\d+)");
        Play.Click(Play.Popup.MiddleButton.transform);
        var course = Play.Stage.CoursePanel.GetComponent<CourseControl>();
        Assert.Equal("高一课程安排", course.TitleText.text);
        Assert.Equal("地理", Play.Cell(course.ListControl, 8, 0));
        course.OnConfirmClick();
        Assert.Equal("还有剩余课程没有分配！", course.PromptText.text);
        Play.Click(course.ListControl.transform.GetChild(8).GetChild(3));
        Assert.Equal("不能低于默认最少课程数！", course.PromptText.text);
        for (int i = 0; i < 6; i++)
        {
            Play.Click(course.ListControl.transform.GetChild(8).GetChild(2));
        }
        Assert.Equal("没有剩余课程了！", course.PromptText.text);
        course.OnConfirmClick();
        Assert.Equal("高二课程安排", course.TitleText.text);
        Play.Answer();
        Assert.True(school.Teach);
        Assert.Equal(money, school.Money);
        Assert.Equal(40, school.StudentInfo.GradeCount(2));
        Assert.Equal(7, school.CourseInfo.GetCourse(1, 9));
        Assert.Equal(2, school.CourseInfo.GetCourse(2, 9));

        // Past study_max the 9th subject adds no study: 7 lessons of it teach as much as 3.
        school.CourseInfo.SetCourse(2, 1, school.CourseInfo.GetCourse(1, 1));
        school.CourseInfo.SetCourse(2, 9, 3);
        Play.Days(1);
        Assert.Equal(school.StudentInfo.GetGradeInfo(1).DayStudy, school.StudentInfo.GetGradeInfo(2).DayStudy);
    }

    // The first term closes for the winter holiday and the second opens with a course panel per grade.
    [Fact]
    public void SecondTermOpensAfterTheWinterHoliday()
    {
        SchoolInfo school = LastHolidayDay();
        Play.Days(2);
        Play.Stage.TimeManager.Init(2, 1, 19);
        Play.Until(p => p.ContentText.text.Contains("第一学期结束"), 59);
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.False(school.Teach);

        Play.Until(p => p.ContentText.text.Contains("第二学期开学了"), 59);
        Assert.Contains("学生共" + school.StudentInfo.TotalCount1 + "名", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);
        var course = Play.Stage.CoursePanel.GetComponent<CourseControl>();
        Assert.Equal("高一课程安排", course.TitleText.text);
        Play.Answer();
        Assert.Equal("高二课程安排", course.TitleText.text);
        Play.Answer();
        Assert.True(school.Teach);
        Assert.False(Play.Stage.PopupPanel.activeSelf);
    }

    // On the month's study day, students of a level with enough unused study move up a level, whatever
    // their skill; with too little they move down.
    [Fact]
    public void StudyMovesStudentsOfEverySkill()
    {
        Play.Start();
        Play.NewSchool("一中");
        StudentInfo students = Play.Stage.SchoolInfo.StudentInfo;
        students.EnterEnroll();
        students.AppendStudent(0, 1, StudentSkill.Dance, 2);
        students.AppendStudent(0, 1, StudentSkill.Act, 2);
        students.EnterNewYear();
        Play.Stage.TimeManager.Init(1, 8, 31);
        Play.Days(2);
        Play.Stage.TimeManager.Init(1, 9, 18);
        GradeInfo grade = students.GetGradeInfo(2);
        grade.UpdStudyPoint(301, false);

        Play.Until(p => p.ContentText.text.Contains("学生上升到"), 59);
        Assert.Equal("校长大人:\n\u3000\u3000本月4名普通生学生上升到优秀生。", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.Equal(2, grade.GetLevelSkill(2, StudentSkill.Dance));
        Assert.Equal(2, grade.GetLevelSkill(2, StudentSkill.Act));

        // Promotions and demotions due on the same study day both come.
        Play.Stage.TimeManager.Init(1, 10, 19);
        students.AppendStudent(2, 1, StudentSkill.None, 1);
        grade.UseStudyPoint(1, grade.GetUnuseStudy(1) - 350);
        grade.UseStudyPoint(2, grade.GetUnuseStudy(2) + 350);
        Play.Until(p => p.ContentText.text.Contains("学生上升到"), 59);
        Play.Click(Play.Popup.MiddleButton.transform);
        Play.Until(p => p.ContentText.text.Contains("学生下降到"), 59);
        Assert.Equal(10, Play.Stage.TimeManager.CurrentMonth);
        Assert.Equal("校长大人:\n\u3000\u3000本月3名优秀生学生下降到普通生。", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.Equal(2, grade.GetLevelSkill(1, StudentSkill.Dance));
        Assert.Equal(1, grade.GetLevelSkill(1, StudentSkill.Act));
    }

    // A school whose first intake, enrolled over the summer as planned, has started its first year.
    private static StudentInfo FirstYear()
    {
        Play.Start();
        Play.NewSchool("一中");
        Play.Days(55);
        Play.Stage.TimeManager.Init(1, 8, 31);
        Play.Days(2);
        return Play.Stage.SchoolInfo.StudentInfo;
    }

    // In winter, students join a grade short of its enrollment target, paying fees, and leave one over it
    // unless the school pays, when it has the money, to keep them.
    [Fact]
    public void WinterTransfersMoveStudentsTowardTheTarget()
    {
        StudentInfo students = FirstYear();
        SchoolInfo school = Play.Stage.SchoolInfo;
        students.RemoveStudent(1, 1, StudentSkill.None, 50);
        Play.Stage.TimeManager.Init(2, 1, 20);

        Play.Until(p => p.ContentText.text.Contains("想插班进入1年级"), 59);
        int count = students.GradeCount(1) + Number(@"有(\d+)名");
        long money = school.Money;
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(count, students.GradeCount(1));
        Assert.True(school.Money > money);

        students.AppendStudent(1, 1, StudentSkill.None, 100);
        Play.Until(p => p.ContentText.text.Contains("1年级学生要转学"), 59);
        count = students.GradeCount(1);
        money = school.Money;
        school.DecreaseMoney(money);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal("资金不足！", Play.Popup.PromptText.text);
        Assert.Equal(count, students.GradeCount(1));
        school.IncreaseMoney(money);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(count, students.GradeCount(1));
        Assert.True(school.Money < money);

        Play.Until(p => p.ContentText.text.Contains("1年级学生要转学"), 59);
        count -= Number(@"有(\d+)名");
        Play.Click(Play.Popup.LeftButton.transform);
        Assert.Equal(count, students.GradeCount(1));
    }

    // In summer, students ask to join next year's grade short of its target, paying fees, and leave one
    // over it.
    [Fact]
    public void SummerTransfersMoveStudentsTowardTheTarget()
    {
        StudentInfo students = FirstYear();
        SchoolInfo school = Play.Stage.SchoolInfo;
        students.RemoveStudent(1, 1, StudentSkill.None, 50);
        Play.Stage.TimeManager.Init(2, 7, 4);

        Play.Until(p => p.ContentText.text.Contains("想转入2年级"), 59);
        int count = students.GradeCount(1) + Number(@"有(\d+)名");
        long money = school.Money + Number(@"择校费(\d+)");
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(count, students.GradeCount(1));
        Assert.Equal(money, school.Money);

        students.AppendStudent(1, 1, StudentSkill.None, 100);
        Play.Until(p => p.ContentText.text.Contains("从2年级转走了"), 59);
        count = students.GradeCount(1) - Number(@"有(\d+)名");
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.Equal(count, students.GradeCount(1));
    }
}
