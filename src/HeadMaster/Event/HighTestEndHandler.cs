/*
 * Announces the end of the high test with the previous and current year. Confirming ends it for
 * grade 3 when that grade exists, then refreshes student counts and finishes.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class HighTestEndHandler : CommonHandler
	{
		public HighTestEndHandler( GameObject panel, SchoolInfo school, IEventManager manager )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["HighTestEnd"];
		}
		
		protected override void OnHandle( EventInfo info )
		{
			int year = _school_info.TimeManager.CurrentYear;
			int pre_year = year - 1;
			_popup_control.SetTitle( _popup_msg.title );
			_popup_control.SetContent( string.Format(_popup_msg.content, pre_year, year) );
			_popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
		}
		
		protected override void OnClick()
		{
			GradeInfo grade_info = _school_info.StudentInfo.GetGradeInfo( 3, false );
			if( grade_info != null )
				grade_info.HighTestEnd();
			// RefreshCount runs even without grade 3, and always after HighTestEnd has run on the
			// grade.
			_school_info.StudentInfo.RefreshCount();
			Finish();
		}
	}
}
