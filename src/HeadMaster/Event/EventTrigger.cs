/*
 * Base class for triggers with a running flag. Start fires OnStart once until stopped. Work runs
 * OnWork only while running and only when OnCheck approves. Stop runs OnStop before clearing the
 * flag.
 */
using UnityEngine;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public abstract class EventTrigger
	{
		private bool _is_work;
		
		protected SchoolInfo _school_info;
		protected IEventManager _event_manager;
		
		public EventTrigger( SchoolInfo school, IEventManager manager )
		{
			_is_work = false;
			_school_info = school;
			_event_manager = manager;
		}
		
		public bool IsWork
		{
			get { return _is_work; }
			// Setting this directly skips OnStart and OnStop.
			set { _is_work = value; }
		}
		
		public void Start()
		{
			if( _is_work )
				return;
			
			_is_work = true;
			OnStart();
		}
		
		public void Work()
		{
			if( !_is_work )
				return;
			
			if( OnCheck() )
			{
				OnWork();
			}
		}
		
		public void Stop()
		{
			if( !_is_work )
				return;
			
			OnStop();
			_is_work = false;
		}
		
		protected abstract void OnStart();
		
		protected abstract void OnWork();
		
		protected abstract void OnStop();
		
		protected abstract bool OnCheck();
	}
}
