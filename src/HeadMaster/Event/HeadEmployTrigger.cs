/*
 * Generates teacher candidates while the policy's EmployState is set. Start and stop queue
 * HeadEmployStart and HeadEmployStop. Each work tick picks a level, subject and birth year at
 * random and queues them, with wage and cost, in a HeadEmployWork event. The level draw uses the
 * table for the school's level and only the entries the school can afford.
 */
using UnityEngine;
using System.Collections.Generic;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class HeadEmployTrigger : CommonTrigger
	{
		public HeadEmployTrigger( SchoolInfo school, IEventManager manager )
			: base( school, manager )
		{
		}
		
		protected override void OnStart()
		{
			EventInfo info = _event_manager.AllocEvent();
			info._name = "HeadEmployStart";
			_event_manager.AppendEvent( info );
		}
		
		protected override void OnWork()
		{
			if( !_school_info.PolicyInfo.EmployState )
				return;
			
			int wage = 0;
			int cost = 0;
			int level = RandomLevel( out wage, out cost );
			if( level < 0 )
				return;
			
			EventInfo info = _event_manager.AllocEvent();
			info._name = "HeadEmployWork";
			info._args["level"] = level;
			info._args["subject"] = RandomSubject();
			info._args["birth"] = RandomBirth( level );
			info._args["wage"] = wage;
			info._args["cost"] = cost;
			_event_manager.AppendEvent( info );
		}
		
		protected override void OnStop()
		{
			EventInfo info = _event_manager.AllocEvent();
			info._name = "HeadEmployStop";
			_event_manager.AppendEvent( info );
		}

		//随机选择等级，并返回薪水多少
		private int RandomLevel( out int wage, out int cost )
		{
			wage = 0;
			cost = 0;
			Employ1Random random1 = null;
			// If several tables share the school level, the last one wins.
			foreach( Employ1Random random in ConfManager.Instance.Employ1Randoms )
			{
				if( random.school_level == _school_info.Level )
					random1 = random;
			}
			// Having no table, or no affordable entry, returns -1, and OnWork then queues nothing.
			if( random1 == null )
				return -1;
			
			int total_weight = 0;
			
			List<int> canchoose = new List<int>();
			// Only affordable entries enter the draw and the total; e.g. costs 100,300 with
			// weights 60,40 and money 200 leave index 0 alone with a total of 60.
			for( int i = 0; i < random1.costs.Count; i++ )
			{
				if( _school_info.Money >= random1.costs[i] )
				{
					canchoose.Add( i );
					total_weight += random1.weights[i];
				}
			}
			if( canchoose.Count == 0 )
				return -1;
			
			int number = ConfManager.Instance.Random( 0, total_weight );
			// The walk visits only affordable indexes, subtracting each weight until the number
			// falls under one.
			foreach( int i in canchoose )
			{
				if( number < random1.weights[i] )
				{
					wage = ConfManager.Instance.TeacherLevels[random1.levels[i]].wage;
					cost = random1.costs[i];
					return random1.levels[i];
				}
				number -= random1.weights[i];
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
				// Subjects for which CheckTeacher is false get 100 times their weight; e.g.
				// weights 1 and 1 with the second unchecked give 1 against 100.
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
			return _school_info.TimeManager.CurrentYear - ConfManager.Instance.RandomTeacherAge( level );
		}
	}
}
