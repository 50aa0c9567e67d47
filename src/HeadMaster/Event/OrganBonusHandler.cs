/*
 * Shows and pays the organisation bonus after the high test. The amount is the level's base money
 * plus per-admission amounts, raised by the current organise-feel bonus percentage and capped at
 * the BonusLimit parameter. The middle button adds that amount to the school's money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Base;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class OrganBonusHandler : CommonHandler
    {
        public OrganBonusHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["OrganBonus"];
        }

        protected override void OnHandle( EventInfo info )
        {
            OrganBonus conf = ConfManager.Instance.OrganBonuss[_school_info.Level];
            OrganiseFeel status = ConfManager.Instance.GetOrganiseFeel( _school_info.OrganiseFeel );
            long money = conf.money;
            GradeInfo gradeInfo = _school_info.StudentInfo.GetGradeInfo( 3, true );
            foreach( KeyValuePair<int, int> kvp in conf.admits )
            {
                // Example: base 1000 plus 5 admissions at 100 each gives 1500.
                money += gradeInfo.HTestData.AdmitDict[kvp.Key] * kvp.Value;
            }
            // Continuing the example: a bonus_add of 20 adds 1500 × 20 / 100 = 300, giving 1800.
            // Integer division truncates.
            money += ( money * status.bonus_add / 100 );
            int limit = ConfManager.Instance.SchoolParams["BonusLimit"];
            // With a BonusLimit of 1500, the 1800 is cut to 1500 before it is shown and paid.
            if( money > limit )
            {
                money = limit;
            }
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, CommonTool.ValueToCStr( money ) ) );
            // The lambda captures the capped amount, so the payment matches the displayed value.
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, () => { OnBonusClick( money ); } );
        }

        protected virtual void OnBonusClick( long money )
        {
            _school_info.IncreaseMoney( money );
            Finish();
            return;
        }
    }
}
