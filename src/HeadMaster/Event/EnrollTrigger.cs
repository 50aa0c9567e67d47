/*
 * Drives enrollment as a trigger. Start queues EnrollStart unless enrollment has already begun,
 * and Stop queues EnrollStop only if it began. Each work tick draws a random batch of new students
 * and picks each student's level by weight from a table chosen by the school's charge and enroll
 * ratio. The level counts, total fees and head count are sent in an EnrollWork event's arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

namespace HeadMaster.Event
{
	public class EnrollTrigger : CommonTrigger
	{
		public EnrollTrigger( SchoolInfo school, IEventManager manager )
			: base( school, manager )
		{
		}
		
		protected override void OnStart()
		{
			if( _school_info.EnrollInfo.EnrollFlag )	//如果招生已经开始，则不启动
				return;
			
			EventInfo info = _event_manager.AllocEvent();
			info._name = "EnrollStart";
			_event_manager.AppendEvent( info );
		}
		
		protected override void OnWork()
		{
			EnrollInfo enroll_info = _school_info.EnrollInfo;
			if( !enroll_info.EnrollFlag || !enroll_info.EnrollState )	//如果未开始或者已结束，则返回
				return;
			if( enroll_info.PlanCount <= enroll_info.EnrollCount )		//如果大于计划数，则返回
				return;
			
			EnrollRandom enroll_random = GetRandom();
			if( enroll_random == null )									//无随机数信息
				return;
			
			// For a plan of 150 the batch comes from Random(10, 30); integer division makes the
			// lower bound 0 for any plan under 15.
			int count = ConfManager.Instance.Random( enroll_info.PlanCount / 15, enroll_info.PlanCount / 5 );
			// The count is clamped to the remaining places when it would overshoot the plan, or
			// once EnrollTimes reaches the EnrollCount parameter minus one, so that round takes
			// everyone left.
			if( count + enroll_info.EnrollCount > enroll_info.PlanCount || 
			   enroll_info.EnrollTimes >= ConfManager.Instance.SchoolParams["EnrollCount"] - 1 )									//保证至少会有一次找满所有的新生
				count = enroll_info.PlanCount - enroll_info.EnrollCount;
			if( count <= 0 )											//没剩下名额
				return;
			
			int fee_count = 0;
			int student_count = 0;
			
			Dictionary<int,int> random_info = new Dictionary<int, int>();
			SchoolLevel school_level = ConfManager.Instance.SchoolLevels[enroll_info.SchoolLevel];
			// The pre-decrement makes the body run exactly count times.
			while( (--count) >= 0 )
			{
				int number = ConfManager.Instance.Random( 0, enroll_random.total_weight );
				// Subtracts each weight until the number falls under one; e.g. weights 50,30,20
				// and number 60 pass the first (60 becomes 10) and pick the second level.
				for( int i = 0; i < enroll_random.weights.Count; i++ )
				{
					if( number < enroll_random.weights[i] )
					{
						int level = enroll_random.levels[i];
						if( random_info.ContainsKey( level ) )
							random_info[level]++;
						else
							random_info[level] = 1;

						fee_count += school_level.choose_fees[level];
						student_count++;
						break;
					}
					number -= enroll_random.weights[i];
				}
			}
			
			EventInfo info = _event_manager.AllocEvent();
			info._name = "EnrollWork";
			info._args["fees"] = fee_count;
			// The level-to-count map is encoded with HashCodeTool here, and EnrollWorkHandler
			// decodes it.
			info._args["info"] = HashCodeTool.Encode( random_info );
			info._args["count"] = student_count;
			_event_manager.AppendEvent( info );
		}
		
		protected override void OnStop()
		{
			if( !_school_info.EnrollInfo.EnrollFlag )	//如果没有开始招生，则不结束
				return;
			
			EventInfo info = _event_manager.AllocEvent();
			info._name = "EnrollStop";
			_event_manager.AppendEvent( info );
		}
		
		protected EnrollRandom GetRandom()
		{
			EnrollCharge charge_conf = null;
			EnrollInfo enroll_info = _school_info.EnrollInfo;
			// Takes the charge entry matching the school's current charge, falling back to the
			// first entry for its school level.
			foreach( EnrollCharge charge in ConfManager.Instance.EnrollCharges[enroll_info.SchoolLevel] )
			{
				if( charge_conf == null )
					charge_conf = charge;
				if( charge.charge == enroll_info.EnrollCharge )
				{
					charge_conf = charge;
					break;
				}
			}
			EnrollRandom random_conf = null;
			// Takes the first table whose ratio range holds the enroll ratio (both bounds
			// inclusive), else the first table for that charge; it is null only when the list is
			// empty.
			foreach( EnrollRandom enroll_random in ConfManager.Instance.EnrollRandoms[charge_conf.id] )
			{
				if( random_conf == null )
					random_conf = enroll_random;
				if( enroll_random.down_ratio <= enroll_info.EnrollRatio &&
				   enroll_random.up_ratio >= enroll_info.EnrollRatio )
				{
					random_conf = enroll_random;
					break;
				}
			}
			return random_conf;
		}
		
		
	}
}
