/*
 * Handles the fixed sponsorship event. The trigger's check always passes, and each OnWork queues a
 * "FixedSponsor" event. The handler shows the sponsorship amount for the school's current level
 * and adds it to the school's money when the middle button is clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class FixedSponsorHandler : CommonHandler
    {
        public FixedSponsorHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["FixedSponsor"];
        }

        protected override void OnHandle( EventInfo info )
        {
            int money = ConfManager.Instance.SchoolLevels[_school_info.Level].fixed_sponsor;
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now, money ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        protected override void OnClick()
        {
            // The amount is looked up again from the level at click time instead of being carried
            // over from OnHandle.
            int money = ConfManager.Instance.SchoolLevels[_school_info.Level].fixed_sponsor;
            _school_info.IncreaseMoney( money );
            Finish();
        }
    }

    public class FixedSponsorTrigger : CommonTrigger
    {
        public FixedSponsorTrigger( SchoolInfo school, IEventManager manager )
            : base( school, manager )
        {
        }

        protected override void OnWork()
        {
            // Only the name is set on the event taken from AllocEvent; the handler needs no
            // arguments.
            EventInfo ei = _event_manager.AllocEvent();
            ei._name = "FixedSponsor";
            _event_manager.AppendEvent( ei );
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }
}
