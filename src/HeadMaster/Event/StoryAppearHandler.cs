/*
 * Announces a student story from StudentStorys whose id comes from the event's "id" argument,
 * using 0 when it is absent. Confirming adds the story to StoryData, recalculates prestige and
 * finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class StoryAppearHandler : CommonHandler
    {
        public StoryAppearHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["StoryAppear"];
        }

        protected override void OnHandle( EventInfo info )
        {
            int id = !info._args.ContainsKey( "id" ) ? 0 : int.Parse( info._args["id"].ToString() );
            StudentStory conf = ConfManager.Instance.StudentStorys[id];
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, conf.name ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        protected override void OnClick()
        {
            // OnClick has no parameter, so the id is read again from _event_info. CalcPrestige
            // then runs after AddStory so that it counts the new story.
            int id = !_event_info._args.ContainsKey( "id" ) ? 0 : int.Parse( _event_info._args["id"].ToString() );
            _school_info.StudentInfo.StoryData.AddStory( id );
            _school_info.CalcPrestige();
            Finish();
        }
    }

}
