/*
 * Announces high test scores with the year span. On confirmation it opens the score panel in its
 * true mode with Finish as the callback, so the event stays open until that panel calls back.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class HighTestScoreHandler : CommonHandler
	{
		protected ScoreControl _score_control;
		public HighTestScoreHandler( GameObject panel, SchoolInfo school, IEventManager manager, GameObject score_panel )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["HighTestScore"];
			_score_control = score_panel.GetComponent<ScoreControl>();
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
			// Finish is passed directly, and it runs whenever the score panel invokes its
			// callback.
			_score_control.Show( true, Finish );
		}
	}
}
