/*
 * Announces that the high-test results for the year span are out. The middle button opens the
 * admission panel, and the event finishes only when that panel calls back.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class HighTestResultHandler : CommonHandler
    {
        protected AdmitControl _admit_control;

        public HighTestResultHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager
            , GameObject admit_panel )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["HighTestResult"];
            _admit_control = admit_panel.GetComponent<AdmitControl>();
        }

        protected override void OnHandle( EventInfo info )
        {
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        protected override void OnClick()
        {
            // Finish is deferred to Callback, so the event stays unfinished while AdmitControl is
            // showing.
            _admit_control.Show( Callback );
        }

        protected void Callback()
        {
            // Runs as AdmitControl's completion callback and ends the event.
            Finish();
        }
    }
}
