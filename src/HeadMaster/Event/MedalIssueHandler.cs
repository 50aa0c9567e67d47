/*
 * Announces a medal from StudentMedals whose id comes from the event's "id" argument, using 0 when
 * it is absent. Confirming adds one to that medal's count, recalculates prestige and finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class MedalIssueHandler : CommonHandler
    {
        public MedalIssueHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["MedalIssue"];
        }

        protected override void OnHandle( EventInfo info )
        {
            int id = !info._args.ContainsKey( "id" ) ? 0 : int.Parse( info._args["id"].ToString() );
            StudentMedal conf = ConfManager.Instance.StudentMedals[id];
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, conf.name ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        protected override void OnClick()
        {
            // OnClick takes no parameter, so the id is read again from the stored _event_info.
            int id = !_event_info._args.ContainsKey( "id" ) ? 0 : int.Parse( _event_info._args["id"].ToString() );
            _school_info.StudentInfo.MedalData.AddCount( id, 1 );
            // Prestige is recalculated after AddCount, so the new medal is included.
            _school_info.CalcPrestige();
            Finish();
        }
    }
}
