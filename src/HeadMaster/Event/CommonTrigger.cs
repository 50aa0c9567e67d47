/*
 * Base trigger with empty start, work and stop hooks. Its OnCheck passes on every date except
 * those listed as trigger points, which are matched by month and day only. Subclasses that need to
 * act on those dates override OnCheck.
 */
using UnityEngine;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class CommonTrigger : EventTrigger
    {
        public CommonTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        protected override void OnStart()
        {
        }

        protected override void OnWork()
        {
        }

        protected override void OnStop()
        {
        }

        protected override bool OnCheck()
        {
            int month = _school_info.TimeManager.CurrentMonth;
            int day = _school_info.TimeManager.CurrentDay;
            //触发日期检查
            foreach(TriggerPoint tp in ConfManager.Instance.TriggerPoints)
            {
                if(tp.month==month && tp.day==day)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
