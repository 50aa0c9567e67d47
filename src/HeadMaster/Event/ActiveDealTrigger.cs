/*
 * Runs the daily activity check. It considers each configured activity that the school's level,
 * the start year and the yearly interval allow. On the activity's ask date it queues an ActiveAsk
 * event, and on its hold date an ActiveHold event.
 */
using UnityEngine;

using HeadMaster.Base;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class ActiveDealTrigger : CommonTrigger
    {
        public ActiveDealTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        protected override void OnWork()
        {            
            EventInfo info;
            int year = _school_info.TimeManager.CurrentYear;
            int month = _school_info.TimeManager.CurrentMonth;
            int day = _school_info.TimeManager.CurrentDay;

            foreach(SchoolActive conf in ConfManager.Instance.SchoolActives.Values)
            {
                //检查等级限制
                if(conf.level_limit > _school_info.Level)
                {
                    continue;
                }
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
                //询问时机
                if(month==conf.ask_month && day==conf.ask_day)
                {
                    // The ask date is tested first, so when the ask and hold dates coincide only
                    // ActiveAsk is queued.
                    info = _event_manager.AllocEvent();
                    info._name = "ActiveAsk";
                    info._args["id"] = conf.id;
                    _event_manager.AppendEvent(info);
                }
                //生效时机
                else if(month==conf.hold_month && day==conf.hold_day)
                {
                    //参加状态或者对未参加有外显描述时
                    if(_school_info.ActivityInfo.GetActive(conf.id) == (int)ActivityHold.Hold || conf.nhold_desc!=string.Empty)
                    {
                        // A hold event is also queued for activities that were not joined, as long
                        // as they have a non-empty nhold_desc.
                        info = _event_manager.AllocEvent();
                        info._name = "ActiveHold";
                        info._args["id"] = conf.id;
                        _event_manager.AppendEvent(info);
                    }
                }
            }
        }

        protected override bool OnCheck()
        {
            // Always true, unlike CommonTrigger.OnCheck, so trigger-point dates are not excluded
            // here.
            return true;
        }
    }
}
