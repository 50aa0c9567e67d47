/*
 * Queues an ExpendPay event on each work tick while ExpendFlag is set; ExpendWarnHandler sets the
 * flag, and paying or breaking clears it.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class ExpendPayTrigger : CommonTrigger
	{
		public ExpendPayTrigger( SchoolInfo school, IEventManager manager )
			: base( school, manager )
		{
		}
		
		protected override void OnWork()
		{
			if( _school_info.ExpendFlag )
			{
				EventInfo info = _event_manager.AllocEvent();
				info._name = "ExpendPay";
				_event_manager.AppendEvent( info );
			}
		}
		
		protected override bool OnCheck()
		{
			return true;
		}
	}
}
