/*
 * On each run, checks every configured medal's schedule against the current date. For each match
 * where StudentInfo.GenerateMedal returns true, it queues a "MedalIssue" event carrying the
 * medal's id.
 */
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class MedalIssueTrigger : CommonTrigger
    {
        public MedalIssueTrigger( SchoolInfo school, IEventManager manager )
            : base( school, manager )
        {
        }

        protected override void OnWork()
        {
            EventInfo ei;
            int year = _school_info.TimeManager.CurrentYear;
            int month = _school_info.TimeManager.CurrentMonth;
            int day = _school_info.TimeManager.CurrentDay;
            foreach( StudentMedal conf in ConfManager.Instance.StudentMedals.Values )
            {
                if( conf.start_year > year )
                {
                    continue;
                }
                // A positive year field limits issuing to years divisible by it. For example, with
                // 4, year 8 passes and year 9 is skipped. Zero or less allows every year.
                if( conf.year > 0 && year % conf.year != 0 )
                {
                    continue;
                }
                // Month and day must both equal today's exactly, so on any other day this medal is
                // skipped.
                if( conf.month != month ||
                    conf.day != day )
                {
                    continue;
                }
                if( _school_info.StudentInfo.GenerateMedal( conf ) )
                {
                    ei = _event_manager.AllocEvent();
                    ei._name = "MedalIssue";
                    // The id is stored as a boxed int, and MedalIssueHandler reads it back with
                    // ToString and int.Parse.
                    ei._args["id"] = conf.id;
                    _event_manager.AppendEvent( ei );
                }

            }
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }
}
