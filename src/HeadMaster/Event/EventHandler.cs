/*
 * Base class for popup event handlers. Handle plays the subclass's sound, shows the panel, stores
 * the event and lets the subclass fill in the popup. Finish runs the subclass hook, returns the
 * event to the manager, hides the panel and clears the stored event.
 */
using UnityEngine;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
	public abstract class EventHandler
	{
		protected EventInfo _event_info;
		protected GameObject _show_panel;
		protected SchoolInfo _school_info;
		protected PopupMsg _popup_msg;
		protected PopupControl _popup_control;
		protected IEventManager _event_manager;
		
		public EventHandler( GameObject panel, SchoolInfo school, IEventManager manager )
		{
			_popup_msg = null;
			_event_info = null;
			_show_panel = panel;
			_school_info = school;
			_event_manager = manager;
			_popup_control = panel.GetComponent<PopupControl>();
		}
		
		public void Handle( EventInfo info )
		{
			// Subclass constructors must set _popup_msg, since it is read here before OnHandle.
			_popup_control.PlaySound( _popup_msg.sound );
			_show_panel.SetActive( true );
			_event_info = info;
			OnHandle( info );
		}
		
		public void Finish()
		{
			// OnFinish runs before deallocation, so it can still read _event_info.
			OnFinish();
			_event_manager.DeallocEvent( _event_info );
			_show_panel.SetActive( false );
			_event_info = null;
		}
		
		protected abstract void OnHandle( EventInfo info );
		
		protected abstract void OnFinish();
	}
}
