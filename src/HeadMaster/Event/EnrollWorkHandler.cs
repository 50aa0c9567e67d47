/*
 * Holds two popups for the enrollment cycle. EnrollWorkHandler shows a batch produced by
 * EnrollTrigger, reading count, fees and the encoded level map from the event arguments; each one
 * defaults to zero or empty when it is absent. Accepting the batch records it, credits the fees
 * and appends students per level, while the left button calls the inherited OnClick.
 * EnrollStopHandler summarizes the totals accumulated in EnrollInfo and stops enrollment when
 * confirmed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

namespace HeadMaster.Event
{
	public class EnrollWorkHandler : CommonHandler
	{
		public EnrollWorkHandler( GameObject panel, SchoolInfo school, IEventManager manager )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["EnrollWork"];
		}
		
		protected override void OnHandle( EventInfo info )
		{
			// Values are parsed through ToString, so both stored ints and numeric strings parse.
			int fees = info._args.ContainsKey("fees") ? int.Parse(info._args["fees"].ToString()) : 0;
			int count = info._args.ContainsKey("count") ? int.Parse(info._args["count"].ToString()) : 0;
			int s_level = ConfManager.Instance.SchoolParams["StudentSLevel"];
			int a_level = ConfManager.Instance.SchoolParams["StudentALevel"];
			Dictionary<int, int> level_info = null;
			if( info._args.ContainsKey("info") )
				level_info = HashCodeTool.Decode( info._args["info"] as Hashtable );
			else
				level_info = new Dictionary<int, int>();
			// Only the levels named by StudentSLevel and StudentALevel are shown; a level missing
			// from the map counts as zero.
			int s_count = 0;
			if( level_info.ContainsKey(s_level) )
				s_count = level_info[s_level];
			int a_count = 0;
			if( level_info.ContainsKey(a_level) )
				a_count = level_info[a_level];

			_popup_control.SetTitle( _popup_msg.title );
			// Format slots: {0} total, {1}/{2} and {3}/{4} level name and count pairs, {5} fees.
			_popup_control.SetContent( string.Format(_popup_msg.content,
			                                         count,
			                                         ConfManager.Instance.StudentLevels[s_level].name, s_count,
			                                         ConfManager.Instance.StudentLevels[a_level].name, a_count,
			                                         fees ) );
			_popup_control.SetButton( PopupButton.Left, _popup_msg.left, OnClick );
			_popup_control.SetButton( PopupButton.Right, _popup_msg.right, OnEnrollClick );
		}
		
		protected void OnEnrollClick()
		{
			// The arguments are read again from _event_info instead of being kept from OnHandle,
			// so this relies on Handle having stored the event and on Finish not having cleared it
			// yet.
			int fees = _event_info._args.ContainsKey("fees") ? int.Parse(_event_info._args["fees"].ToString()) : 0;
			int count = _event_info._args.ContainsKey("count") ? int.Parse(_event_info._args["count"].ToString()) : 0;
			Dictionary<int, int> level_info = null;
			if( _event_info._args.ContainsKey("info") )
				level_info = HashCodeTool.Decode( _event_info._args["info"] as Hashtable );
			else
				level_info = new Dictionary<int, int>();
			
			// Stats are recorded first, then the fees are credited, then one AppendStudent call is
			// made per level entry.
			_school_info.EnrollInfo.EnrollStat( level_info, fees, count );
			_school_info.IncreaseMoney( fees );
			
			foreach( KeyValuePair<int,int> kvp in level_info )
				_school_info.StudentInfo.AppendStudent( 0, kvp.Key, StudentSkill.None, kvp.Value );
			
			Finish();
		}
	}
	
	public class EnrollStopHandler : CommonHandler
	{
		public EnrollStopHandler( GameObject panel, SchoolInfo school, IEventManager manager )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["EnrollStop"];
		}
		
		protected override void OnHandle( EventInfo info )
		{
			// Totals come from EnrollInfo state built by earlier EnrollStat calls, not from the
			// event arguments.
			int fees = _school_info.EnrollInfo.EnrollFee;
			int count = _school_info.EnrollInfo.EnrollCount;
			int s_level = ConfManager.Instance.SchoolParams["StudentSLevel"];
			int a_level = ConfManager.Instance.SchoolParams["StudentALevel"];
			Dictionary<int, int> level_info = _school_info.EnrollInfo.Students;
			int s_count = 0;
			if( level_info.ContainsKey(s_level) )
				s_count = level_info[s_level];
			int a_count = 0;
			if( level_info.ContainsKey(a_level) )
				a_count = level_info[a_level];
			
			_popup_control.SetTitle( _popup_msg.title );
			_popup_control.SetContent( string.Format(_popup_msg.content,
			                                         count,
			                                         ConfManager.Instance.StudentLevels[s_level].name, s_count,
			                                         ConfManager.Instance.StudentLevels[a_level].name, a_count,
			                                         fees ) );
			_popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
			
		}
		
		protected override void OnClick()
		{
			// Enrollment stops only on confirmation, before Finish releases the event.
			_school_info.EnrollInfo.StopEnroll();
			
			Finish();
		}
	}
}
