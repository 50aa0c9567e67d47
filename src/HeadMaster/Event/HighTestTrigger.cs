/*
 * Triggers around the yearly high test, each queueing events through AllocEvent and AppendEvent.
 * Begin always queues its event. End queues only when grade 3 exists. Score generates grade-3
 * scores before queueing, and Result generates university outcomes before queueing, because the
 * queued events' handlers read the HTestData these calls fill.
 */
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class HighTestBeginTrigger : CommonTrigger
    {
        public HighTestBeginTrigger( SchoolInfo school, IEventManager manager )
            : base( school, manager )
        {
        }

        protected override void OnWork()
        {
            EventInfo ei = _event_manager.AllocEvent();
            ei._name = "HighTestBegin";
            _event_manager.AppendEvent( ei );
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }

    public class HighTestEndTrigger : CommonTrigger
    {
        public HighTestEndTrigger( SchoolInfo school, IEventManager manager )
            : base( school, manager )
        {
        }

        protected override void OnWork()
        {
            // End is queued only when the non-creating lookup finds grade 3.
            if( _school_info.StudentInfo.GetGradeInfo( 3, false ) == null )
            {
                return;
            }
            EventInfo ei = _event_manager.AllocEvent();
            ei._name = "HighTestEnd";
            _event_manager.AppendEvent( ei );
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }

    public class HighTestScoreTrigger : CommonTrigger
    {
        public HighTestScoreTrigger( SchoolInfo school, IEventManager manager )
            : base( school, manager )
        {
        }

        protected override void OnWork()
        {
            GradeInfo info = _school_info.StudentInfo.GetGradeInfo( 3, true );
            if( info == null )
            {
                return;
            }
            // Scores are generated with the current year before First is read, so the check
            // reflects this run.
            info.GenerateScore( _school_info.TimeManager.CurrentYear );
            // HighTestFirst is appended ahead of HighTestScore.
            if( info.HTestData.First )
            {
                EventInfo ei1 = _event_manager.AllocEvent();
                ei1._name = "HighTestFirst";
                _event_manager.AppendEvent( ei1 );
            }
            EventInfo ei2 = _event_manager.AllocEvent();
            ei2._name = "HighTestScore";
            _event_manager.AppendEvent( ei2 );
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }

    public class HighTestResultTrigger : CommonTrigger
    {
        public HighTestResultTrigger( SchoolInfo school, IEventManager manager)
            : base( school, manager)
        {
        }

        protected override void OnWork()
        {
            GradeInfo info = _school_info.StudentInfo.GetGradeInfo( 3, true );
            if( info == null )
            {
                return;
            }
            // The elite event is added only when GenerateUniv returns true.
            if( info.GenerateUniv() )
            {
                EventInfo ei = _event_manager.AllocEvent();
                ei._name = "HighTestElite";
                _event_manager.AppendEvent( ei );
            }
            // After the optional elite event, Result, OrganBonus, HighTestBonus and HighTestSpread
            // are appended in this order.
            EventInfo ei1 = _event_manager.AllocEvent();
            ei1._name = "HighTestResult";
            _event_manager.AppendEvent( ei1 );
            EventInfo ei2 = _event_manager.AllocEvent();
            ei2._name = "OrganBonus";
            _event_manager.AppendEvent( ei2 );
            EventInfo ei3 = _event_manager.AllocEvent();
            ei3._name = "HighTestBonus";
            _event_manager.AppendEvent( ei3 );
            EventInfo ei4 = _event_manager.AllocEvent();
            ei4._name = "HighTestSpread";
            _event_manager.AppendEvent( ei4 );
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }
}
