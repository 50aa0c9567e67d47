/*
 * Reports grade 3's top high-test score and offers to publicize it. The left button uses the
 * inherited OnClick. The middle button opens the budget panel. The right button pays the level's
 * first_money for first_repute reputation; if funds fall short it shows the MoneyLess prompt and
 * leaves the event open.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class HighTestFirstHandler : CommonHandler
    {
        protected BudgetControl _budget_control;

        public HighTestFirstHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager
            , GameObject budget_panel )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["HighTestFirst"];
            _budget_control = budget_panel.GetComponent<BudgetControl>();
        }

        protected override void OnHandle( EventInfo info )
        {
            int now = _school_info.TimeManager.CurrentYear;
            int year = now - 1;
            HtestSpread conf = ConfManager.Instance.HtestSpreads[_school_info.Level];
            // ScoreRank[0] is taken as the top score, so grade 3 data and a non-empty rank list
            // are required.
            int firstScore = _school_info.StudentInfo.GetGradeInfo( 3, true ).HTestData.ScoreRank[0];
            _popup_control.SetTitle( _popup_msg.title );
            // The template receives the previous year, the current year, the top score and the
            // cost, in that order.
            _popup_control.SetContent( string.Format( _popup_msg.content, year, now, firstScore, conf.first_money ) );
            _popup_control.SetButton( PopupButton.Left, _popup_msg.left, OnClick );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnBudgetClick );
            _popup_control.SetButton( PopupButton.Right, _popup_msg.right, OnSpreadClick );
        }

        protected virtual void OnBudgetClick()
        {
            _budget_control.Show( null );
        }

        protected virtual void OnSpreadClick()
        {
            HtestSpread conf = ConfManager.Instance.HtestSpreads[_school_info.Level];
            // On a failed deduction, reputation is not changed and Finish is not called.
            if( !_school_info.DecreaseMoney( conf.first_money ) )
            {
                _popup_control.SetPrompt( ConfManager.Instance.PromptKeys["MoneyLess"] );
                return;
            }
            _school_info.IncreaseRepute( conf.first_repute );
            Finish();
            return;
        }
    }
}
