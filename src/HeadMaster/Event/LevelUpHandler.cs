/*
 * Popups announcing a change of school level. Both handlers read "old_level" and "new_level" from
 * the event arguments, using 0 for a missing key, and look the levels up in SchoolLevels. The
 * middle button uses the inherited OnClick. The level-up text passes the new level's organ, the
 * school name and the new level's name as {0} to {2}.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class LevelUpHandler : CommonHandler
    {
        public LevelUpHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["LevelUp"];
        }

        protected override void OnHandle( EventInfo info )
        {
            // ToString followed by int.Parse accepts a boxed int or a numeric string; any other
            // value throws a FormatException. Both levels must exist in SchoolLevels or the lookup
            // fails.
            int oldLevel = !info._args.ContainsKey( "old_level" ) ? 0 : int.Parse( info._args["old_level"].ToString() );
            int newLevel = !info._args.ContainsKey( "new_level" ) ? 0 : int.Parse( info._args["new_level"].ToString() );
            SchoolLevel oldInfo = ConfManager.Instance.SchoolLevels[oldLevel];
            SchoolLevel newInfo = ConfManager.Instance.SchoolLevels[newLevel];
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, newInfo.organ, _school_info.Name, newInfo.name ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }
    }

    /// <summary>
    /// Announces a level drop, using the old level's organ and name and the new level's name.
    /// </summary>
    public class LevelDownHandler : CommonHandler
    {
        public LevelDownHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["LevelDown"];
        }

        protected override void OnHandle( EventInfo info )
        {
            // Same parsing as the level-up handler: a missing key becomes 0 and a non-numeric
            // value throws.
            int oldLevel = !info._args.ContainsKey( "old_level" ) ? 0 : int.Parse( info._args["old_level"].ToString() );
            int newLevel = !info._args.ContainsKey( "new_level" ) ? 0 : int.Parse( info._args["new_level"].ToString() );
            SchoolLevel oldInfo = ConfManager.Instance.SchoolLevels[oldLevel];
            SchoolLevel newInfo = ConfManager.Instance.SchoolLevels[newLevel];
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content
                , oldInfo.organ, _school_info.Name, oldInfo.name, newInfo.name ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }
    }
}
