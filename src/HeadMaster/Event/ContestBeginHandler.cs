/*
 * Announces the start of a configured contest. It counts the eligible students in each grade the
 * contest lists. It then formats the years, the contest name, the total and a per-grade breakdown
 * into the popup, whose middle button just finishes the event.
 */
using UnityEngine;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class ContestBeginHandler : CommonHandler
    {
        public ContestBeginHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["ContestBegin"];
        }

        //事件处理
        protected override void OnHandle(EventInfo info)
        {
            StudentGrade grade;
            int total = 0;
            int count;
            System.Text.StringBuilder append_sb = new System.Text.StringBuilder();            
            //获取ContestCenter表中指定的竞赛配置
            int id = !info._args.ContainsKey("id") ? 0 : int.Parse(info._args["id"].ToString()); 
            StudentCtest conf = ConfManager.Instance.StudentCtests[id];          
            //生成额外显示的信息
            foreach(int grade_id in conf.grades)
            {                
                grade = ConfManager.Instance.StudentGrades[grade_id];
                //检查指定年级下有资格参加的学生人数
                count = _school_info.StudentInfo.GradeSkillCount(grade_id, conf.skill, true);
                if(count > 0)
                {
                    // The first counted grade gets the lead-in text and later ones get a
                    // separator. For example, 3 in one grade, 0 in the next and 2 in a third gives
                    // a total of 5 and two entries. If no grade counts, the breakdown is empty.
                    if(append_sb.Length < 1)
                    {
                        append_sb.Append("，其中");
                    }
                    else
                    {
                        append_sb.Append("、");
                    }
                    total += count;
                    append_sb.Append(grade.name);
                    append_sb.Append(count);
                    append_sb.Append("名");
                }
            }
            int year0, year1;
            if(conf.year_flag == 1)
            {
                year0 = _school_info.TimeManager.CurrentYear;
                year1 = year0+1;
            }
            else
            {
                year1 = _school_info.TimeManager.CurrentYear;
                year0 = year1-1;
            }
            _popup_control.SetTitle(_popup_msg.title);
            _popup_control.SetContent(string.Format(_popup_msg.content, year0, year1, conf.name, total, append_sb.ToString()));
            _popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnClick);
        }
    }
}
