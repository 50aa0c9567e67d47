/*
 * Checks the management screens opened from HandleControl on a newly guided school. It compares
 * the texts of their lists and prompts and the SchoolInfo changes their buttons make. Most tests
 * begin with School() and then set SchoolInfo directly (money, date, teachers, students) to reach
 * a case. Row and Label read children by index, hidden ones included, while Play.Column counts
 * only shown rows. The last test steps the start screen's slideshow frame by frame.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    // A new school on its first day, the guide clicked through and the day's popups answered.
    private static SchoolInfo School()
    {
        Play.Start();
        Play.NewSchool("一中");
        // Settle with 9 days allows (9 + 1) * 200 = 2000 frames for the day's popups before
        // failing.
        Play.Settle(9);
        return Play.Stage.SchoolInfo;
    }

    // The texts of one shown row.
    private static string[] Row(ListControl list, int index, int columns)
    {
        // GetChild counts hidden rows too, so index is a child position, not a position among
        // shown rows.
        Transform row = list.transform.GetChild(index);
        return Enumerable.Range(0, columns).Select(column => row.GetChild(column).GetComponent<Text>().text).ToArray();
    }

    // The label of a row's button.
    private static string Label(ListControl list, int index, int child)
    {
        // The button's first child holds its label Text, the same layout Play.Label reads.
        return list.transform.GetChild(index).GetChild(child).GetChild(0).GetComponent<Text>().text;
    }

    // The status screen shows the school; its name card refuses an empty or unchanged name and takes a new
    // one for NameRepute.
    [Fact]
    public void StatusScreenRenamesTheSchool()
    {
        SchoolInfo info = School();
        // Repute is captured first so both refusals can be shown to cost nothing.
        int repute = info.Repute;
        Play.Handle.OnDetailClick();
        StatusControl status = Play.Handle.StatusControl;
        Assert.Equal("一中高中", status.NameText.text);
        Assert.Equal(info.Prestige.ToString(), status.PrestigeText.text);
        Assert.Equal(info.CalcScore().ToString(), status.ScoreText.text);

        status.OnNameClick();
        NameControl name = status.NameControl;
        Assert.Equal("名声下降10", name.EffectPrompt.text);
        name.OnConfirmClick();
        Assert.Equal("请先输入名称！", name.PromptText.text);
        name.NewInput.text = "一中";
        // "一中" matches the current name without its 高中 suffix, so this counts as unchanged.
        name.OnConfirmClick();
        Assert.Equal("名字没有变化！", name.PromptText.text);
        Assert.Equal(repute, info.Repute);
        name.NewInput.text = "二中";
        name.OnConfirmClick();
        Assert.False(name.gameObject.activeSelf);
        Assert.Equal("二中高中", status.NameText.text);
        // The rename costs the 10 the effect prompt names, and the status screen refreshes it at
        // once.
        Assert.Equal((repute - 10).ToString(), status.ReputeText.text);
    }

    // Publicity buys repute up to the level's limit with money there is; prestige and score lists show it.
    [Fact]
    public void StatusScreenSpreadsRepute()
    {
        SchoolInfo info = School();
        Play.Handle.OnDetailClick();
        StatusControl status = Play.Handle.StatusControl;
        status.OnSpreadClick();
        SpreadControl spread = status.SpreadControl;
        // Repute starts at 0 with a limit of 200, spending is capped at 200000, and each 1000 buys
        // one point.
        Assert.Equal(new[] { "0", "默默无闻", "200", "最大20万", "每1000增加1点" },
            new[] { spread.NowText.text, spread.NowExtra.text, spread.UpText.text, spread.UseExtra.text, spread.UpExtra.text });
        spread.UseInput.text = "300000";
        spread.OnConfirmClick();
        Assert.Equal("金额超过最大限制！", spread.PromptText.text);
        // Money is cut to exactly 100000, so a 200000 spend passes the cap but not the funds
        // check.
        info.DecreaseMoney(info.Money - 100000);
        spread.UseInput.text = "200000";
        spread.OnConfirmClick();
        Assert.Equal("宣传费用不足！", spread.PromptText.text);
        info.IncreaseMoney(100000);
        // Money is now exactly 200000, so it falls to 0 and repute rises by 200000 / 1000 = 200,
        // which is the limit.
        spread.OnConfirmClick();
        Assert.Equal(0, info.Money);
        Assert.Equal("200", status.ReputeText.text);

        status.OnPrestigeClick();
        ListControl prestige = status.PrestigeControl.ListControl;
        Assert.Equal(new[] { "师资", "高考", "设施", "竞赛", "名人", "名声" }, Play.Column(prestige, 0));
        // The sixth child of the prestige list is the 名声 row.
        Assert.Equal(new[] { "名声", "20", "100", "300" }, Row(prestige, 5, 4));
        status.OnScoreClick();
        Assert.Equal(new[] { "名声", "100" }, Row(status.PointControl.ListControl, 5, 2));
    }

    // Each kind lists its policies to enact (refused with too little money) until one is in force, which
    // can be cancelled.
    [Fact]
    public void PolicyScreenEnactsAndCancels()
    {
        SchoolInfo info = School();
        Play.Handle.OnPolicyClick();
        PolicyControl policy = Play.Handle.PolicyControl;
        Assert.Equal(new[] { "晚自习", "猎头招聘" }, Play.Column(policy.ListControl, 1));
        // The two policies start with different labels on their buttons, 实行 for the evening study
        // and 委托 for the head-hunt.
        Assert.Equal("实行", Label(policy.ListControl, 0, 2));
        Assert.Equal("委托", Label(policy.ListControl, 1, 2));

        Play.Click(policy.ListControl.transform.GetChild(0).GetChild(2));
        Assert.Equal("晚自习", policy.PromptControl.TitleText.text);
        long money = info.Money;
        // Dropping money to 1000 forces the refusal, and adding back money - 1000 restores the
        // original sum.
        info.DecreaseMoney(money - 1000);
        Play.Click(policy.PromptControl.RightButton.transform);
        Assert.Equal("资金不足！", policy.PromptControl.PromptText.text);
        info.IncreaseMoney(money - 1000);
        Play.Click(policy.PromptControl.RightButton.transform);
        // Enacting costs 50000, and the row's button turns to 取消 while the other policy's row is
        // unchanged.
        Assert.Equal(money - 50000, info.Money);
        Assert.True(info.PolicyInfo.HasExist(2));
        Assert.Equal("取消", Label(policy.ListControl, 0, 2));
        Assert.Equal("委托", Label(policy.ListControl, 1, 2));

        // A second click on the same button cancels straight away, with no prompt.
        Play.Click(policy.ListControl.transform.GetChild(0).GetChild(2));
        Assert.False(info.PolicyInfo.HasExist(2));
        Assert.Equal("实行", Label(policy.ListControl, 0, 2));

        // Cancelling the head-hunt ends its round of hiring at once.
        Play.Click(policy.ListControl.transform.GetChild(1).GetChild(2));
        Play.Click(policy.PromptControl.RightButton.transform);
        Play.Click(policy.ListControl.transform.GetChild(1).GetChild(2));
        policy.OnCloseClick();
        // With 0 days, Until allows (0 + 1) * 200 = 200 frames for the end-of-round popup after
        // closing.
        Play.Until(p => p.ContentText.text.EndsWith("这一轮教师招聘结束了。"), 0);
    }

    // Clubs are founded and dismissed only while teaching runs.
    [Fact]
    public void CorporScreenFoundsClubsInTerm()
    {
        SchoolInfo info = School();
        Play.Handle.OnCorporClick();
        CorporControl corpor = Play.Handle.CorporControl;
        // The club row shows its id, name, aim and weekly lessons.
        Assert.Equal(new[] { "1", "篮球社", "培养体育特长", "2" }, Row(corpor.ListControl, 0, 4));
        Assert.Equal("成立", Label(corpor.ListControl, 0, 4));
        Play.Click(corpor.ListControl.transform.GetChild(0).GetChild(4));
        // On the first day teaching is not yet running, so the prompt only refuses, and its middle
        // button closes it.
        Assert.Equal("只有在上课期间才能调整社团！", corpor.PromptControl.ContentText.text);
        Play.Click(corpor.PromptControl.MiddleButton.transform);

        // TeachStart starts teaching directly, without playing to the term's start.
        info.TeachStart(false);
        Play.Click(corpor.ListControl.transform.GetChild(0).GetChild(4));
        Assert.Equal("成立篮球社每周占用2课时（现已占用0课时），是否成立？", corpor.PromptControl.ContentText.text);
        Play.Click(corpor.PromptControl.RightButton.transform);
        Assert.True(info.CorporInfo.HasExist(1));
        Assert.Equal("解散", Label(corpor.ListControl, 0, 4));
        // The total shows the 2 lessons now taken, with one decimal.
        Assert.Equal("2.0", corpor.TotalText.text);
        // Dismissing needs no confirmation: one click removes the club.
        Play.Click(corpor.ListControl.transform.GetChild(0).GetChild(4));
        Assert.False(info.CorporInfo.HasExist(1));
        Assert.Equal("成立", Label(corpor.ListControl, 0, 4));
    }

    // The budget forecasts each month's costs up to BudgetMonth of next year and names the month money runs out.
    [Fact]
    public void BudgetScreenForecastsMonths()
    {
        SchoolInfo info = School();
        // Wages plus upkeep is one month's cost. The prompt expects twelve months of exactly this
        // sum.
        int month = info.TeacherInfo.TotalWage() + info.HardwareInfo.GetKeepFee();
        Play.Handle.OnBudgetClick();
        BudgetControl budget = Play.Handle.BudgetControl;
        Assert.Equal(new[] { "1-7", "1-8", "1-9", "1-10", "1-11", "1-12", "2-1", "2-2", "2-3", "2-4", "2-5", "2-6" },
            Play.Column(budget.ListControl, 0));
        // The third child is September: wages 4.6万 (20 一级 at 2000 and one 特级 at 6000, as the wage
        // screen shows) and upkeep 9000.
        Assert.Equal(new[] { "1-9", "4.6万", "9000", "0", "0" }, Row(budget.ListControl, 2, 5));
        Assert.Equal("按当前开支，资金可维持到明年6月，届时剩余" + CommonTool.ValueToCStr(info.Money - 12 * month) + "。", budget.PromptText.text);
        budget.OnCloseClick();

        // Money becomes 3 * month + 1. With month = 55000 that is 165001, which pays July, August
        // and September and leaves 1, so October falls short.
        info.DecreaseMoney(info.Money - 3 * month - 1);
        Play.Handle.OnBudgetClick();
        Assert.Equal("按当前开支，今年10月资金将不足！", budget.PromptText.text);
    }

    // The staff screens: teaching capacity per subject, wages per level, this year's retirements, and the
    // levels' capacity and promotion cost per subject.
    [Fact]
    public void TeacherScreensListTheStaff()
    {
        SchoolInfo info = School();
        // The added teacher raises the 一级 count from 20 to 21 and the wage total from 4.6万 to
        // 4.8万.
        info.TeacherInfo.AppendTeacher(1, 4, 1 - 60);
        Play.Handle.OnTstateClick();
        ListControl state = Play.Handle.TstateControl.ListControl;
        Assert.Equal(new[] { "物理", "3", "300" }, Row(state, 3, 3));
        Assert.Equal(new[] { "音乐", "0", "0", "未知", "未知" }, Row(state, 10, 5));

        Play.Handle.OnTwageClick();
        ListControl wage = Play.Handle.TwageControl.ListControl;
        Assert.Equal(new[] { "总计", "一级教师", "特级教师" }, Play.Column(wage, 0));
        Assert.Equal(new[] { "22", "21", "1" }, Play.Column(wage, 1));
        Assert.Equal(new[] { "4.8万", "4.2万", "6000" }, Play.Column(wage, 2));

        Play.Handle.OnRetireClick();
        TretireControl retire = Play.Handle.TretireControl;
        // Before September the list covers the end of this August.
        Assert.Equal("今年8月底教师退休情况如下", retire.PromptText.text);
        Assert.Equal(new[] { "语文", "2", "0" }, Row(retire.ListControl, 0, 3));
        Assert.Equal(new[] { "物理", "3", "1" }, Row(retire.ListControl, 3, 3));
        // After August it counts those who reach their retire age next year.
        info.TeacherInfo.AppendTeacher(1, 1, 1 - 59);
        // Init sets the date directly to 1 October with no days played.
        Play.Stage.TimeManager.Init(1, 10, 1);
        Play.Handle.OnRetireClick();
        Assert.Equal("明年8月底教师退休情况如下", retire.PromptText.text);
        // With the second added teacher, 语文 rises from 2 to 3 teachers and shows 1 retiring.
        Assert.Equal(new[] { "语文", "3", "1" }, Row(retire.ListControl, 0, 3));

        Play.Handle.OnThelpClick();
        ThelpControl help = Play.Handle.ThelpControl;
        // The left list holds one row per subject, 15 in all.
        Assert.Equal(15, Play.Column(help.LeftList, 0).Length);
        Assert.Equal(new[] { "一级教师", "高级教师", "特级教师" }, Play.Column(help.RightList, 0));
        Assert.Equal(new[] { "50", "50", "50" }, Play.Column(help.RightList, 1));
        // 特级 is the top level and has no promotion cost.
        Assert.Equal(new[] { "20", "40", "不能提升" }, Play.Column(help.RightList, 2));
        Play.Click(help.LeftList.transform.GetChild(3));
        // Choosing the fourth subject, 物理 as in the state list, shows capacity 100 for each level
        // instead of 50.
        Assert.Equal(new[] { "100", "100", "100" }, Play.Column(help.RightList, 1));
    }

    // Teachers per subject and level: one is fired for its fee (not the last of a compulsory subject) and
    // one promoted once its subject has the growth points.
    [Fact]
    public void TdetailFiresAndPromotesTeachers()
    {
        SchoolInfo info = School();
        Play.Handle.OnTdetailClick();
        TdetailControl detail = Play.Handle.TdetailControl;
        Assert.Equal(new[] { "总和", "一级教师", "高级教师", "特级教师" }, Play.Column(detail.RightList, 0));
        // The total 21 is 20 一级 plus 1 特级.
        Assert.Equal(new[] { "21", "20", "0", "1" }, Play.Column(detail.RightList, 1));
        Play.Click(detail.LeftList.transform.GetChild(0));
        Assert.Equal(new[] { "2", "2", "0", "0" }, Play.Column(detail.RightList, 1));

        long money = info.Money;
        // Column 3 of the 一级 row is the fire button, and firing costs 5000 in compensation.
        Play.Click(detail.RightList.transform.GetChild(1).GetChild(3));
        Assert.EndsWith("一级教师（语文）需支付补偿金5000，是否解聘？", detail.PromptControl.ContentText.text);
        Play.Click(detail.PromptControl.RightButton.transform);
        Assert.Equal(money - 5000, info.Money);
        Assert.Equal(new[] { "1", "1", "0", "0" }, Play.Column(detail.RightList, 1));
        // With a single 语文 teacher left, the compulsory-subject rule refuses before any charge.
        Play.Click(detail.RightList.transform.GetChild(1).GetChild(3));
        Assert.Equal("语文是必修课，不能解聘唯一的语文教师！", detail.PromptControl.ContentText.text);
        Play.Click(detail.PromptControl.MiddleButton.transform);

        // Column 2 is the promote button.
        Play.Click(detail.RightList.transform.GetChild(1).GetChild(2));
        Play.Click(detail.PromptControl.RightButton.transform);
        Assert.Equal("语文教学成长点不足！", detail.PromptControl.PromptText.text);
        // Adding 20 growth points matches the 20 the help screen lists for promoting a 一级 teacher.
        info.TeacherInfo.UpdTeachGrow(1, 20);
        // The prompt stays open after a refusal, so the same button retries.
        Play.Click(detail.PromptControl.RightButton.transform);
        // One teacher moves from 一级 to 高级, and the total stays 1.
        Assert.Equal(new[] { "1", "0", "1", "0" }, Play.Column(detail.RightList, 1));
    }

    // The student screens: counts per grade and level, a grade's growth, and its courses (none shown before
    // any grade studies).
    [Fact]
    public void StudentScreensShowGradesAndCourses()
    {
        SchoolInfo info = School();
        Play.Handle.OnScourseClick();
        ScourseControl course = Play.Handle.ScourseControl;
        // With no grade studying, the message panel shows instead of the course list.
        Assert.True(course.MsgPanel.activeSelf);
        course.OnCloseClick();

        info.StudentInfo.EnterEnroll();
        info.StudentInfo.AppendStudent(0, 1, StudentSkill.None, 30);
        info.StudentInfo.AppendStudent(0, 2, StudentSkill.Math, 10);
        // EnterNewYear moves the first intake up to 高一, and the next enroll fills 新生 with 5.
        info.StudentInfo.EnterNewYear();
        info.StudentInfo.EnterEnroll();
        info.StudentInfo.AppendStudent(0, 3, StudentSkill.None, 5);
        info.StudentInfo.GetGradeInfo(1).SetQualtPoint(12.5f);
        info.CourseInfo.SetCourse(1, 2, 6);
        info.CourseInfo.SetCourse(1, 10, 3);

        Play.Handle.OnSdetailClick();
        SdetailControl detail = Play.Handle.SdetailControl;
        Assert.Equal(new[] { "高一", "新生" }, Play.Column(detail.LeftList, 0));
        // The total is 30 + 10 + 5 = 45, and each count sits in the row of AppendStudent's second
        // argument.
        Assert.Equal(new[] { "45", "30", "10", "5" }, Play.Column(detail.RightList, 1));
        Play.Click(detail.LeftList.transform.GetChild(0));
        // Selecting 高一 drops 新生's 5 from the level rows.
        Assert.Equal(new[] { "40", "30", "10", "0" }, Play.Column(detail.RightList, 1));

        Play.Handle.OnSstateClick();
        SstateControl state = Play.Handle.SstateControl;
        Assert.Equal(new[] { "学习成长", "素质成长", "素质总值", "情绪成长", "情绪总值" }, Play.Column(state.ListControl, 0));
        // The quality total shows with two decimals.
        Assert.Equal(new[] { "素质总值", "12.50" }, Row(state.ListControl, 2, 2));

        Play.Handle.OnScourseClick();
        Assert.False(course.MsgPanel.activeSelf);
        Assert.Equal(new[] { "数学", "体育" }, Play.Column(course.ListControl, 0));
        Assert.Equal(new[] { "6", "3" }, Play.Column(course.ListControl, 1));
        Assert.Equal(new[] { "6", "-3" }, Play.Column(course.ListControl, 2));

        // A grade done with the gaokao leaves the list, its total and its level rows alike.
        info.StudentInfo.GetGradeInfo(1).HighTestEnd();
        Play.Handle.OnSdetailClick();
        Assert.Equal(new[] { "新生" }, Play.Column(detail.LeftList, 0));
        Assert.Equal(new[] { "5", "0", "0", "5" }, Play.Column(detail.RightList, 1));
    }

    // The build screen builds a kind at the chosen level on free area with money there is, and expands the
    // campus; a building still under construction gives no effect.
    [Fact]
    public void HbuildBuildsAndExpands()
    {
        SchoolInfo info = School();
        Play.Handle.OnHbuildClick();
        HbuildControl build = Play.Handle.HbuildControl;
        // A new school starts with 2000 free area.
        Assert.Equal("2000", build.RestAreaText.text);
        Assert.Equal(new[] { "教学楼", "办公楼", "操场" }, Play.Column(build.ListControl, 0));
        Assert.Equal(new[] { "2", "1", "1" }, Play.Column(build.ListControl, 1));
        Assert.Equal(new[] { "200", "30", "不限" }, Play.Column(build.ListControl, 2));
        // Child 3 of a row picks that kind to build, here the playground.
        Play.Click(build.ListControl.transform.GetChild(2).GetChild(3));
        Play.Click(build.ConfirmButton.transform);
        Assert.Equal("学校面积不够！", build.PromptText.text);

        build.OnExpandClick();
        build.LevelDrop.value = 1;
        // Choosing expansion level 1 shows a cost of 450000.
        Assert.Equal("450000", build.CostText.text);
        info.DecreaseMoney(info.Money - 400000);
        Play.Click(build.ConfirmButton.transform);
        Assert.Equal("扩建费用不足！", build.PromptText.text);
        info.IncreaseMoney(600000);
        // Money is 1000000 now and drops to 550000. Free area grows from 2000 to 7000, so this
        // expansion adds 5000.
        Play.Click(build.ConfirmButton.transform);
        Assert.Equal("7000", build.RestAreaText.text);

        Play.Click(build.ListControl.transform.GetChild(0).GetChild(3));
        build.LevelDrop.value = 1;
        Assert.Equal("500000", build.CostText.text);
        // Money goes from 550000 to 50000 and area from 7000 to 5000, so this building takes
        // 500000 and 2000 area.
        Play.Click(build.ConfirmButton.transform);
        Assert.Equal(50000, info.Money);
        Assert.Equal("5000", build.RestAreaText.text);
        // The count and capacity go up at once, 2 to 3 and 200 to 300, while the building is still
        // under construction.
        Assert.Equal(new[] { "教学楼", "3", "300" }, Row(build.ListControl, 0, 3));
        Assert.Equal(1f, info.HardwareInfo.GetEffect(10200));
        Play.Click(build.ListControl.transform.GetChild(1).GetChild(3));
        Play.Click(build.ConfirmButton.transform);
        // The remaining 50000 is too little for an office.
        Assert.Equal("建造费用不足！", build.PromptText.text);
    }

    // The hardware screens: buildings per kind (one upgraded for its cost; the last of a required kind is
    // not pulled down), each kind against its needs, upkeep per level, and every level's capacity and effect.
    [Fact]
    public void HardwareScreensListBuildings()
    {
        SchoolInfo info = School();
        Play.Handle.OnHdetailClick();
        HdetailControl detail = Play.Handle.HdetailControl;
        Assert.Equal(new[] { "教学楼", "办公楼", "操场" }, Play.Column(detail.LeftList, 0));
        Assert.Equal(new[] { "普通教学楼", "普通教学楼" }, Play.Column(detail.RightList, 0));
        long money = info.Money;
        Play.Click(detail.RightList.transform.GetChild(0).GetChild(3));
        // Child 3 of a building row upgrades it: 200000 now and 5000 a month afterwards.
        Assert.Equal("普通教学楼升级需要200000，升级后每月维护费5000，是否升级？", detail.PromptControl.ContentText.text);
        Play.Click(detail.PromptControl.RightButton.transform);
        Assert.Equal(money - 200000, info.Money);
        // The list now shows one building upgrading with 30 days left.
        Assert.Equal(new[] { "普通教学楼", "升级中，剩余30天" }, Row(detail.RightList, 1, 2));
        Play.Click(detail.LeftList.transform.GetChild(1));
        // Child 2 pulls a building down, which is refused for the only office.
        Play.Click(detail.RightList.transform.GetChild(0).GetChild(2));
        Assert.Equal("办公楼数量不足，不能拆除！", detail.PromptControl.ContentText.text);
        Play.Click(detail.PromptControl.MiddleButton.transform);

        Play.Handle.OnHstateClick();
        ListControl state = Play.Handle.HstateControl.ListControl;
        Assert.Equal(new[] { "教学楼", "2", "200" }, Row(state, 0, 3));
        // The office row reads capacity 30 against the school's 21 teachers, so it shows 足够.
        Assert.Equal(new[] { "办公楼", "1", "30", "21", "足够" }, Row(state, 1, 5));
        Play.Handle.OnHkeepClick();
        ListControl keep = Play.Handle.HkeepControl.ListControl;
        Assert.Equal(new[] { "总计", "普通教学楼", "普通办公楼", "标准操场" }, Play.Column(keep, 0));
        Assert.Equal(new[] { "4", "2", "1", "1" }, Play.Column(keep, 1));
        // The total 9000 is 6000 + 2000 + 1000. The upgrading building is still billed at the
        // 普通教学楼 rate, 3000 each.
        Assert.Equal(new[] { "9000", "6000", "2000", "1000" }, Play.Column(keep, 2));
        Play.Handle.OnHhelpClick();
        ListControl help = Play.Handle.HhelpControl.ListControl;
        Assert.Equal(new[] { "普通教学楼", "现代教学楼", "普通办公楼", "标准操场" }, Play.Column(help, 0));
        Assert.Equal(new[] { "100", "100", "30", "不限" }, Play.Column(help, 1));
        Assert.Equal(new[] { "学习效率", "学习效率", "容纳教师", "特长发展" }, Play.Column(help, 2));
    }

    // The start screen's slideshow fades each sprite in and out in turn.
    [Fact]
    public void SlideshowCyclesWithFades()
    {
        Play.Start();
        ImageControl slides = Play.Game.StartPanel.GetComponent<ImageControl>();
        Sprite first = slides.ShowSprites[0];
        // A second sprite is added so the show has something to turn to.
        Sprite second = new Sprite();
        slides.ShowSprites = new[] { first, second };
        Assert.Same(first, slides.ShowImage.sprite);
        float alpha = slides.ShowImage.color.a;
        // Application.targetFrameRate * 3 / 2 frames is 1.5 seconds; the alpha must rise by more
        // than 0.1 in that time, on the same sprite.
        Play.Frames(Application.targetFrameRate * 3 / 2);
        Assert.True(slides.ShowImage.color.a > alpha + 0.1f);
        Assert.Same(first, slides.ShowImage.sprite);
        // Another 7.5 seconds, 9 in all, must reach the second sprite.
        Play.Frames(Application.targetFrameRate * 15 / 2);
        Assert.Same(second, slides.ShowImage.sprite);

        // With no sprites the slideshow stops, and showing the screen again does not hang.
        slides.ShowSprites = new Sprite[0];
        slides.enabled = false;
        // Enabling runs on a task with a 10-second wait, so a loop over zero sprites fails the
        // test instead of blocking it.
        Assert.True(Task.Run(() => slides.enabled = true).Wait(10000), "the slideshow hangs");
        Assert.Same(second, slides.ShowImage.sprite);
    }
}
