/*
 * Announces an exam whose scores ExamineTrigger already generated, labelling it with a school-year
 * span. Confirming opens the score panel, and the event finishes only when that panel calls back.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class ExamineHandler : CommonHandler
	{
		protected ScoreControl _score_control;
		public ExamineHandler( GameObject panel, SchoolInfo school, IEventManager manager, GameObject score_panel )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["Examine"];
			_score_control = score_panel.GetComponent<ScoreControl>();
		}
		
		protected override void OnHandle( EventInfo info )
		{
			int test_id = info._args.ContainsKey("id") ? int.Parse( info._args["id"].ToString() ) : 0;
			StudentTest test = ConfManager.Instance.StudentTests[test_id];
			int year1, year2;
			// A year_flag of 1 with current year Y shows Y and Y+1; any other value shows Y-1 and
			// Y.
			if( test.year_flag == 1 )
			{
				year1 = _school_info.TimeManager.CurrentYear;
				year2 = year1 + 1;
			}
			else
			{
				year2 = _school_info.TimeManager.CurrentYear;
				year1 = year2 - 1;
			}
			
			_popup_control.SetTitle( test.name );
			_popup_control.SetContent( string.Format(test.desc, year1, year2) );
			_popup_control.SetButton( PopupButton.Middle, test.middle, OnClick );
		}
		
		protected override void OnClick()
		{
			// The score panel gets false here; HighTestScoreHandler passes true.
			_score_control.Show( false, Callback );
		}
		
		protected void Callback()
		{
			Finish();
		}
	}
}
