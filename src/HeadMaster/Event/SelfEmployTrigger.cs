/*
 * Works like HeadEmployTrigger but uses the Employ2 tables, with no affordability filter and no
 * cost. Start and stop queue SelfEmployStart and SelfEmployStop. Each work tick, while EmployState
 * is set, queues a SelfEmployWork event with a random level, its wage, a subject and a birth year.
 */
using UnityEngine;
using System.Collections.Generic;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class SelfEmployTrigger : CommonTrigger
	{
		public SelfEmployTrigger( SchoolInfo school, IEventManager manager )
			: base( school, manager )
		{
		}
		
		protected override void OnStart()
		{
			EventInfo info = _event_manager.AllocEvent();
			info._name = "SelfEmployStart";
			_event_manager.AppendEvent( info );
		}
		
		protected override void OnWork()
		{
			if( !_school_info.PolicyInfo.EmployState )
				return;
			
			int wage = 0;
			int level = RandomLevel( out wage );
			if( level < 0 )
				return;
			
			EventInfo info = _event_manager.AllocEvent();
			info._name = "SelfEmployWork";
			info._args["level"] = level;
			info._args["subject"] = RandomSubject();
			info._args["birth"] = RandomBirth( level );
			info._args["wage"] = wage;
			_event_manager.AppendEvent( info );
		}
		
		protected override void OnStop()
		{
			EventInfo info = _event_manager.AllocEvent();
			info._name = "SelfEmployStop";
			_event_manager.AppendEvent( info );
		}

		//随机选择等级，并返回薪水多少
		private int RandomLevel( out int wage )
		{
			wage = 0;
			Employ2Random random2 = null;
			// If several tables share the school level, the last one wins.
			foreach( Employ2Random random in ConfManager.Instance.Employ2Randoms )
			{
				if( random.school_level == _school_info.Level )
					random2 = random;
			}
			// Having no table for the school level returns -1, and no event is queued.
			if( random2 == null )
				return -1;
			
			// Uses the table's stored total_weight and walks every entry; e.g. weights 70,30 with
			// number 75 pass the first (75 becomes 5) and pick the second.
			int number = ConfManager.Instance.Random( 0, random2.total_weight );
			for( int i = 0; i < random2.weights.Count; i++ )
			{
				if( number < random2.weights[i] )
				{
					wage = ConfManager.Instance.TeacherLevels[random2.levels[i]].wage;
					return random2.levels[i];
				}
				number -= random2.weights[i];
			}
			return -1;
		}
		
		private int RandomSubject()
		{
			int total_weight = 0;
			int weight;
			List<TeachSubject> lists = new List<TeachSubject>();
			Dictionary<int,int> dics = new Dictionary<int, int>();
			foreach( TeachSubject subject in ConfManager.Instance.TeachSubjects.Values )
			{
				lists.Add( subject );
				// As in HeadEmployTrigger, subjects failing CheckTeacher are weighted a
				// hundredfold.
				if( _school_info.TeacherInfo.CheckTeacher( subject.id ) )
					weight = subject.weight;
				else
					weight = subject.weight * 100;
				total_weight += weight;
				dics[subject.id] = weight;
			}
			int number = ConfManager.Instance.Random( 0, total_weight );
			foreach( TeachSubject subject in lists )
			{
				if( number < dics[subject.id] )
					return subject.id;
				number -= dics[subject.id];
			}
			return 1;
		}
		
		private int RandomBirth( int level )
		{
			// The random age depends on the chosen level, so the birth year does too.
			return _school_info.TimeManager.CurrentYear - ConfManager.Instance.RandomTeacherAge( level );
		}
	}
}
