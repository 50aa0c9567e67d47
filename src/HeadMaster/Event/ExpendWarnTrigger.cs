/*
 * Queues an ExpendWarn event on every work tick; it has no condition beyond the running flag and
 * an OnCheck that always passes.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class ExpendWarnTrigger : CommonTrigger
	{
		public ExpendWarnTrigger( SchoolInfo school, IEventManager manager )
			: base( school, manager )
		{
		}
		
		protected override void OnWork()
		{
			EventInfo info = _event_manager.AllocEvent();
			info._name = "ExpendWarn";
			_event_manager.AppendEvent( info );
		}
		
		protected override bool OnCheck()
		{
			return true;
		}
	}
}
