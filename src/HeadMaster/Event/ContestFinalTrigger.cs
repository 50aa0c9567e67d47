/*
 * Runs the daily contest check for each configured contest that its start year and yearly interval
 * allow. On the begin date it queues ContestBegin. On the end date each listed grade generates its
 * result, and ContestEnd is queued with the total and per-grade counts only if someone took part.
 */
using System.Collections.Generic;
using UnityEngine;

using HeadMaster.Base;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class ContestFinalTrigger : CommonTrigger
    {
        public ContestFinalTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        protected override void OnWork()
        {
            EventInfo info;
            int total = 0;
            int count;
            Dictionary<int, int> dict = new Dictionary<int, int>();
            int year = _school_info.TimeManager.CurrentYear;
            int month = _school_info.TimeManager.CurrentMonth;
            int day = _school_info.TimeManager.CurrentDay;

            foreach(StudentCtest conf in ConfManager.Instance.StudentCtests.Values)
            {
                //检查年份限制
                if(conf.start_year > year)
                {
                    continue;
                }
                //是否到了发生间隔
                if(conf.times_year>0 && (year%conf.times_year)!=0)
                {
                    continue;
                }
                //考试开始
                if(month==conf.begin_month && day==conf.begin_day)
                {
                    info = _event_manager.AllocEvent();
                    info._name = "ContestBegin";
                    info._args["id"] = conf.id;
                    _event_manager.AppendEvent(info);
                }
                //考试结束
                else if(month==conf.end_month && day==conf.end_day)
                {
                    // total and dict are shared by the whole loop, so they are reset for each
                    // contest that ends today.
                    total = 0;
                    dict.Clear();
                    //检查竞赛所列年级有资格的人数
                    foreach(int id in conf.grades)
                    {
                        // GenerateCtest runs for every listed grade, but only positive counts are
                        // kept. For example, grade 1 giving 4 and grade 2 giving 0 leaves a total
                        // of 4 and one entry, for grade 1.
                        count = _school_info.StudentInfo.GenerateCtest(id, conf);
                        if(count > 0)
                        {
                            total += count;
                            dict[id] = count;
                        }
                    }
                    //检查总人数
                    if(total > 0)
                    {
                        info = _event_manager.AllocEvent();
                        info._name = "ContestEnd";
                        info._args["id"] = conf.id;
                        info._args["total"] = total;
                        // The dictionary is encoded into the info argument, which
                        // ContestEndHandler decodes with HashCodeTool.Decode.
                        info._args["info"] = HashCodeTool.Encode(dict);
                        _event_manager.AppendEvent(info);
                    }
                }
            }
        }

		protected override bool OnCheck()
		{
			// Always true, so trigger-point dates are not excluded here as they are in
			// CommonTrigger.
			return true;
		}
    }
}
