/*
 * Drives a started game through staffing popups and checks how teacher counts, school money and
 * the teacher total on screen change as offers are accepted, refused or turned down, and as
 * teachers retire. Each test starts a game, creates a school and then waits for a popup whose text
 * names the event under test. The private helper Offered reads the level and subject from that
 * popup's text so that the test can compare the matching SubjectLevelCount before and after
 * answering.
 */
using System.Text.RegularExpressions;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine.UI;
using Xunit;

public class TeacherTests
{
    // The offer's level and subject, as the popup names them.
    private static int Offered(out int subject)
    {
        // Group 1 captures the text before the full-width parentheses and group 2 the text inside
        // them.
        Match offer = Regex.Match(Play.Popup.ContentText.text, @"\d+岁的(.+)（(.+)）");
        subject = 0;
        // The loop has no break, so if several subjects share the name, the last one wins, and the
        // subject stays 0 if none matches.
        foreach (TeachSubject conf in ConfManager.Instance.TeachSubjects.Values)
        {
            if (conf.name == offer.Groups[2].Value)
            {
                subject = conf.id;
            }
        }
        // Unlike the subject loop, the first level whose name matches is returned, and 0 is
        // returned when none matches.
        foreach (TeacherLevel conf in ConfManager.Instance.TeacherLevels.Values)
        {
            if (conf.name == offer.Groups[1].Value)
            {
                return conf.level;
            }
        }
        return 0;
    }

    // Summer head-hunting offers a teacher for a fee, with the staffing screen at hand, refused while money is
    // short.
    [Fact]
    public void HeadHuntedTeacherIsHiredForAFee()
    {
        Play.Start();
        Play.NewSchool("一中");
        TeacherInfo teachers = Play.Stage.SchoolInfo.TeacherInfo;
        Play.Until(p => p.ContentText.text.Contains("需付招聘费"), 59);
        int total = teachers.TotalCount;
        int subject;
        int level = Offered(out subject);
        int count = teachers.SubjectLevelCount(subject, level);
        // Reads the digits that follow the fee word in the same popup, so the test uses the fee
        // the game quoted.
        int cost = int.Parse(Regex.Match(Play.Popup.ContentText.text, @"招聘费(\d+)").Groups[1].Value);
        // After the middle button, the test reads the staffing list's row at index 1, cells 0 to
        // 2, and then closes that panel before answering the offer.
        Play.Click(Play.Popup.MiddleButton.transform);
        var rows = Play.Stage.TstatePanel.GetComponent<TstateControl>().ListControl.transform;
        Assert.Equal("数学", rows.GetChild(1).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("3", rows.GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("150", rows.GetChild(1).GetChild(2).GetComponent<Text>().text);
        Play.Stage.TstatePanel.GetComponent<TstateControl>().OnCloseClick();

        long money = Play.Stage.SchoolInfo.Money;
        // Leaves exactly one less than the fee. With 1000 money and a 300 fee, 701 is taken and
        // 299 is left.
        Play.Stage.SchoolInfo.DecreaseMoney(money - cost + 1);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal("资金不足！", Play.Popup.PromptText.text);
        Assert.Equal(total, teachers.TotalCount);
        // Adds back the same amount, which restores the starting money, so the second accept can
        // succeed.
        Play.Stage.SchoolInfo.IncreaseMoney(money - cost + 1);
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(count + 1, teachers.SubjectLevelCount(subject, level));
        Assert.Equal(money - cost, Play.Stage.SchoolInfo.Money);
        // The screen shows the teacher total followed by "人".
        Assert.Equal(total + 1 + "人", Play.Stage.ShowControl.TeacherText.text);
    }

    // A teacher offering himself is hired at no cost; one turned away is not.
    [Fact]
    public void SelfOfferedTeacherIsHiredFree()
    {
        Play.Start();
        Play.NewSchool("一中");
        TeacherInfo teachers = Play.Stage.SchoolInfo.TeacherInfo;
        Play.Until(p => p.ContentText.text.Contains("自荐来校任教"), 59);
        int subject;
        int level = Offered(out subject);
        int count = teachers.SubjectLevelCount(subject, level);
        long money = Play.Stage.SchoolInfo.Money;
        // The right button accepts the offer.
        Play.Click(Play.Popup.RightButton.transform);
        Assert.Equal(count + 1, teachers.SubjectLevelCount(subject, level));
        Assert.Equal(money, Play.Stage.SchoolInfo.Money);

        Play.Until(p => p.ContentText.text.Contains("自荐来校任教"), 59);
        int total = teachers.TotalCount;
        // The left button declines this second offer.
        Play.Click(Play.Popup.LeftButton.transform);
        Assert.Equal(total, teachers.TotalCount);

        // A head-hunt enacted on the policy screen takes the place of self-offers until it runs out.
        Play.Handle.OnPolicyClick();
        Play.Click(Play.Handle.PolicyControl.ListControl.transform.GetChild(1).GetChild(2));
        Play.Click(Play.Handle.PolicyControl.PromptControl.RightButton.transform);
        Play.Handle.PolicyControl.OnCloseClick();
        // Runs 61 days so that the head-hunt ends before self-offers are awaited again.
        Play.Days(61);
        Play.Until(p => p.ContentText.text.Contains("自荐来校任教"), 59);
    }

    // At the end of August teachers at retirement age leave, counted by level in the popup.
    [Fact]
    public void OldTeachersRetire()
    {
        Play.Start();
        Play.NewSchool("一中");
        TeacherInfo teachers = Play.Stage.SchoolInfo.TeacherInfo;
        // In each call, the first argument is the level and the second is the subject, matching
        // SubjectLevelCount(subject, level) further down. The third argument places each teacher
        // 60, 62, 61, 65 and 59 years before year 1.
        teachers.AppendTeacher(3, 1, 1 - 60);
        teachers.AppendTeacher(3, 4, 1 - 62);
        teachers.AppendTeacher(2, 5, 1 - 61);
        teachers.AppendTeacher(1, 6, 1 - 65);
        teachers.AppendTeacher(2, 7, 1 - 59);
        // Sets the date to the 29th of month 8 in year 1, so the end of August comes within a few
        // days.
        Play.Stage.TimeManager.Init(1, 8, 29);

        Play.Until(p => p.ContentText.text.Contains("教师退休"), 59);
        int total = teachers.TotalCount;
        int stays = teachers.SubjectLevelCount(7, 2);
        Assert.Equal("校长大人:\n\u3000\u3000今年共有4名教师退休，其中特级教师2名、高级教师1名。", Play.Popup.ContentText.text);
        Play.Click(Play.Popup.MiddleButton.transform);
        Assert.Equal(total - 4, teachers.TotalCount);
        // The 59-year-old level-2 teacher of subject 7 is not among the four who leave.
        Assert.Equal(stays, teachers.SubjectLevelCount(7, 2));
        Assert.Equal(total - 4 + "人", Play.Stage.ShowControl.TeacherText.text);
    }
}
