/*
 * For each group in StudentStory2s, asks StudentInfo.GenerateStory to pick from that group's story
 * list. Each positive id it returns is queued as a "StoryAppear" event.
 */
using System.Collections.Generic;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class StoryAppearTrigger : CommonTrigger
    {
        public StoryAppearTrigger( SchoolInfo school, IEventManager manager )
            : base( school, manager )
        {
        }

        protected override void OnWork()
        {
            int id;
            EventInfo ei;
            int year = _school_info.TimeManager.CurrentYear;
            foreach( KeyValuePair<int, List<StudentStory>> kvp in ConfManager.Instance.StudentStory2s )
            {
                id = _school_info.StudentInfo.GenerateStory( kvp.Key, kvp.Value );
                // Zero or a negative id means this group produced no story this run.
                if( id > 0 )
                {
                    ei = _event_manager.AllocEvent();
                    ei._name = "StoryAppear";
                    ei._args["id"] = id;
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
