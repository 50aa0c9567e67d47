/*
 * Announces the start of the high test for grade 3. It shows the year span, the grade's total
 * students and its counts at the StudentSLevel and StudentALevel levels. Confirming calls
 * HighTestBegin on that grade and finishes the event.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class HighTestBeginHandler : CommonHandler
	{
		public HighTestBeginHandler( GameObject panel, SchoolInfo school, IEventManager manager )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["HighTestBegin"];
		}
		
		protected override void OnHandle( EventInfo info )
		{
			int scount, acount;
			int count = CalcCount( 3, out scount, out acount );
			
			int year = _school_info.TimeManager.CurrentYear;
			int pre_year = year - 1;
			
			_popup_control.SetTitle( _popup_msg.title );
			// Format slots: {0}/{1} previous and current year, {2} total, then {3}/{4} and {5}/{6}
			// as level name and count pairs.
			_popup_control.SetContent( string.Format(_popup_msg.content,
			                                         pre_year, year, count,
			                                         ConfManager.Instance.StudentLevels[ConfManager.Instance.SchoolParams["StudentSLevel"]].name, scount,
			                                         ConfManager.Instance.StudentLevels[ConfManager.Instance.SchoolParams["StudentALevel"]].name, acount ) );
			_popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
		}
		
		private int CalcCount( int grade, out int scount, out int acount )
		{
			scount = 0;
			acount = 0;
			GradeInfo grade_info = _school_info.StudentInfo.GetGradeInfo( grade, false );
			// A missing grade gives zero for the total and both level counts.
			if( grade_info == null )
				return 0;
			
			scount = grade_info.GetLevelCount( ConfManager.Instance.SchoolParams["StudentSLevel"] );
			acount = grade_info.GetLevelCount( ConfManager.Instance.SchoolParams["StudentALevel"] );
			return grade_info.TotalCount;
		}
		
		protected override void OnClick()
		{
			GradeInfo grade_info = _school_info.StudentInfo.GetGradeInfo( 3, false );
			// Without grade 3 the click still finishes the event.
			if( grade_info != null )
				grade_info.HighTestBegin();
			Finish();
		}
	}
}
