/*
 * Shows a contest's result and records it when the player closes the popup. The per-grade counts
 * packed into the event's info argument are decoded and added to each grade's contest data. School
 * prestige is then recalculated before the event finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using HeadMaster.Base;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class ContestEndHandler : CommonHandler
    {
        public ContestEndHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["ContestEnd"];
        }

        //事件处理
        protected override void OnHandle(EventInfo info)
        {
            int id = !info._args.ContainsKey("id") ? 0 : int.Parse(info._args["id"].ToString());
            // The total argument is the sum of the per-grade counts queued by ContestFinalTrigger.
            int person = !info._args.ContainsKey("total") ? 0 : int.Parse(info._args["total"].ToString());
            StudentCtest conf = ConfManager.Instance.StudentCtests[id];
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
            _popup_control.SetContent(string.Format(_popup_msg.content, year0, year1, conf.name, person, conf.vice));
            _popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnClick);
        }

        //按钮点击
        protected override void OnClick()
        {
            GradeInfo info;
            // The arguments of the stored event are read again here, because the click arrives
            // after OnHandle has returned.
            int ctest_id = !_event_info._args.ContainsKey("id") ? 0 : int.Parse(_event_info._args["id"].ToString());
            Dictionary<int, int> dict = new Dictionary<int, int>();
            // Without an info argument no counts are added, but prestige is still recalculated.
            if(_event_info._args.ContainsKey("info"))
            {
                HashCodeTool.Decode(_event_info._args["info"] as Hashtable, dict);
                foreach(KeyValuePair<int, int> kvp in dict)
                {
                    info = _school_info.StudentInfo.GetGradeInfo(kvp.Key, false);
                    // Grades for which GetGradeInfo returns null are skipped.
                    if(null != info)
                    {
                        info.CTestData.AddCount(ctest_id, kvp.Value);
                    }
                }
            }
            //校园声誉检查
            _school_info.CalcPrestige();
            Finish();
        }
    }
}
