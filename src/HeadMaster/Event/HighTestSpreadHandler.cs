/*
 * Offers to spend money publicizing admissions after the high test. The reputation gain is the
 * level's admit_repute plus weighted admission counts, and the cost is admit_money. The middle
 * button opens the budget panel. Lacking funds shows the MoneyLess prompt without finishing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Base;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class HighTestSpreadHandler : CommonHandler
    {
        protected BudgetControl _budget_control;

        public HighTestSpreadHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager
            , GameObject budget_panel )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["HighTestSpread"];
            _budget_control = budget_panel.GetComponent<BudgetControl>();
        }

        protected override void OnHandle( EventInfo info )
        {
            HtestSpread conf = ConfManager.Instance.HtestSpreads[_school_info.Level];
            int repute = conf.admit_repute;
            GradeInfo gradeInfo = _school_info.StudentInfo.GetGradeInfo( 3, true );
            // Each entry weights the admission count under its key, and each product is truncated
            // on its own. Example: admit_repute 10 with weight 0.5 on 7 admissions gives 10 +
            // (int)3.5 = 13.
            foreach( KeyValuePair<int, float> kvp in conf.admits )
            {
                repute += (int)( gradeInfo.HTestData.AdmitDict[kvp.Key] * kvp.Value );
            }
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, CommonTool.ValueToCStr( conf.admit_money ) ) );
            _popup_control.SetButton( PopupButton.Left, _popup_msg.left, OnClick );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnBudgetClick );
            // The lambda captures the cost and reputation as computed when the popup was shown.
            _popup_control.SetButton( PopupButton.Right, _popup_msg.right, () => { OnSpreadClick( conf.admit_money, repute ); } );
        }

        protected virtual void OnBudgetClick()
        {
            _budget_control.Show( null );
        }

        protected virtual void OnSpreadClick( int money, int repute )
        {
            if( !_school_info.DecreaseMoney( money ) )
            {
                _popup_control.SetPrompt( ConfManager.Instance.PromptKeys["MoneyLess"] );
                return;
            }
            _school_info.IncreaseRepute( repute );
            Finish();
            return;
        }
    }
}
