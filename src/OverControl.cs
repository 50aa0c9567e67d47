/*
 * Builds the bankruptcy summary. Show sets the stage state to Init, then composes lines from
 * SchoolInfo and TimeManager: the date, years elapsed, teacher and student counts, school level
 * and remaining money. These are followed by achievement lines that walk config tables for top
 * scorers, universities, medals, alumni stories and contests. An achievement line is added only
 * when its count is positive or its story exists. OnExitClick sets Init again and hands control to
 * GameControl.Home.
 */
using UnityEngine;
using UnityEngine.UI;
using HeadMaster.Data;
using HeadMaster.Conf;
using System.Text;

public class OverControl : MonoBehaviour
{
    public Text ContentText;

    public void OnExitClick()
    {
        StageManager.Instance.State = StageState.Init;
        GameControl.Instance.Home();
    }

    public void Show() 
    {
        StageManager.Instance.State = StageState.Init;
        gameObject.SetActive(true);
        int count;
        var info = StageManager.Instance.SchoolInfo;
        var time = StageManager.Instance.TimeManager;
        StringBuilder builder = new StringBuilder();

        builder.Append(string.Format("{0}于{1}年{2}月{3}日破产\n", 
            info.Name, time.CurrentYear, time.CurrentMonth, time.CurrentDay));
        // Years elapsed is CurrentYear minus one, so bankruptcy in year 1 reports 0.
        builder.Append(string.Format("历经{0}载\n", time.CurrentYear - 1));
        builder.Append(string.Format("当前教师{0}人，学生{1}人\n",
            info.TeacherInfo.TotalCount, info.StudentInfo.TotalCount));
        builder.Append(string.Format("学校为{0}\n", ConfManager.Instance.SchoolLevels[info.Level].name));
        builder.Append(string.Format("剩余人民币{0}元\n", info.Money));

        // count is reused for every category below, and lines with a count of zero or less are
        // left out.
        count = info.StudentInfo.GetTotalFirst(-1);
        if (count > 0)
        {
            builder.Append(string.Format("获得高考状元人数为{0}\n", count));
        }

        // Line order follows the enumeration order of each config dictionary's Values.
        foreach(StudentUniv conf in ConfManager.Instance.StudentUnivs.Values)
        {
            count = info.StudentInfo.GetTotalUniv(conf.id, -1);
            if (count > 0)
            {
                builder.Append(string.Format("{0}录取人数为{1}\n", conf.name, count));
            }
        }

        foreach (StudentMedal conf in ConfManager.Instance.StudentMedals.Values)
        {
            count = info.StudentInfo.MedalData.GetCount(conf.id);
            if (count > 0)
            {
                builder.Append(string.Format("获得{0}人数为{1}\n", conf.name, count));
            }
        }

        foreach(StudentStory conf in ConfManager.Instance.StudentStorys.Values)
        {
            if (info.StudentInfo.StoryData.IsExist(conf.id))
            {
                builder.Append(string.Format("校友{0}\n", conf.name));
            }
        }

        foreach(StudentCtest conf in ConfManager.Instance.StudentCtests.Values)
        {
            count = info.StudentInfo.GetTotalCtest(conf.id, -1);
            if (count > 0)
            {
                // The label joins name and vice with no separator.
                builder.Append(string.Format("获得{0}人数为{1}\n", conf.name + conf.vice, count));
            }
        }

        ContentText.text = builder.ToString();
    }

    public void Hide() 
    {
        gameObject.SetActive(false);
    }
}
