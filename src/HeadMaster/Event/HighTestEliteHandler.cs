/*
 * Announces the universities that admitted grade-3 students. Each university name is listed with
 * its count from HTestData.UnivDict, and entries with a count of zero are left out.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class HighTestEliteHandler : CommonHandler
    {
        public HighTestEliteHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["HighTestElite"];
        }

        protected override void OnHandle( EventInfo info )
        {
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now, GetAdmitMsg() ) );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnClick );
        }

        private string GetAdmitMsg()
        {
            StringBuilder sb = new StringBuilder();
            Dictionary<int, int> dict = _school_info.StudentInfo.GetGradeInfo( 3, true ).HTestData.UnivDict;
            // Each positive entry appends the name, the count and "人，", so the text ends in a
            // full-width comma.
            foreach( KeyValuePair<int, int> kvp in dict )
            {
                if( kvp.Value > 0 )
                {
                    sb.Append( ConfManager.Instance.StudentUnivs[kvp.Key].name );
                    sb.Append( kvp.Value );
                    sb.Append( "人，" );
                }
            }
            // Drops that trailing comma. This needs at least one positive entry, because
            // Remove(-1, 1) on an empty builder throws an ArgumentOutOfRangeException.
            sb.Remove( sb.Length - 1, 1 );
            return sb.ToString();
        }
    }
}
