/*
 * On each work tick, checks every configured test. When the date matches a test's month and day
 * and its start year has been reached, it generates scores and queues an Examine event. It also
 * queues an ExamineBonus event when the test's reward is nonzero.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class ExamineTrigger : CommonTrigger
	{
		public ExamineTrigger( SchoolInfo school, IEventManager manager )
			: base( school, manager )
		{
		}
		
		protected override void OnWork()
		{
			int year = _school_info.TimeManager.CurrentYear;
			int month = _school_info.TimeManager.CurrentMonth;
			int day = _school_info.TimeManager.CurrentDay;
			foreach( StudentTest test in ConfManager.Instance.StudentTests.Values )
			{
				if( test.start_year > year )	// 尚未开始
					continue;
				if( test.month != month || test.day != day )	//非考试时间
					continue;
				
				//生成分数
				_school_info.StudentInfo.GenerateScore( test.id, _school_info.TimeManager.CurrentYear );
				
				// Scores are generated before queuing, so they exist before either event is
				// handled.
				EventInfo info = _event_manager.AllocEvent();
				info._name = "Examine";
				info._args["id"] = test.id;
				_event_manager.AppendEvent( info );
				
				if( test.reward != 0 )
				{
					info = _event_manager.AllocEvent();
					info._name = "ExamineBonus";
					info._args["id"] = test.id;
					_event_manager.AppendEvent( info );
				}
			}
		}
		
		protected override bool OnCheck()
		{
			return true;
		}
	}
}
