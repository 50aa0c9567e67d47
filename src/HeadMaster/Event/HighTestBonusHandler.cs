/*
 * Asks whether to pay a high-test bonus. The amount is the level's teacher money plus student
 * money, and the fir_money and fir_feel extras are added when grade 3's HTestData.First is set.
 * Granting deducts the money and raises student and teacher feel. Refusing lowers both by the same
 * amounts. The middle button opens the budget panel without finishing the event.
 */
using UnityEngine;
using UnityEngine.Events;
using HeadMaster.Base;
using HeadMaster.Data;
using HeadMaster.Conf;

namespace HeadMaster.Event
{
    public class HighTestBonusHandler : CommonHandler
    {
        protected BudgetControl _budget_control;

        public HighTestBonusHandler( GameObject panel
            , SchoolInfo school
            , IEventManager manager
            , GameObject budget_panel )
            : base( panel, school, manager )
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["HighTestBonus"];
            _budget_control = budget_panel.GetComponent<BudgetControl>();
        }

        protected override void OnHandle( EventInfo info )
        {
            HtestBonus conf = ConfManager.Instance.HtestBonuss[_school_info.Level];
            // Example: tea_money 100 and stu_money 200 give 300, or 350 when First adds a
            // fir_money of 50.
            int money = conf.tea_money + conf.stu_money;
            int stuFeel = conf.stu_feel;
            // Grade 3 data must exist here, because the result is dereferenced without a null
            // check.
            if( _school_info.StudentInfo.GetGradeInfo( 3, true ).HTestData.First )
            {
                money += conf.fir_money;
                stuFeel += conf.fir_feel;
            }
            _popup_control.SetTitle( _popup_msg.title );
            _popup_control.SetContent( string.Format( _popup_msg.content, CommonTool.ValueToCStr( money ) ) );
            // Refusing negates stuFeel, which includes any first-place extra, and also negates the
            // teacher feel.
            _popup_control.SetButton( PopupButton.Left, _popup_msg.left, () => { OnNGrantClick( -stuFeel, -conf.tea_feel ); } );
            _popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnBudgetClick );
            _popup_control.SetButton( PopupButton.Right, _popup_msg.right, () => { OnGrantClick( money, stuFeel, conf.tea_feel ); } );
        }

        protected virtual void OnBudgetClick()
        {
            _budget_control.Show( null );
        }

        protected virtual void OnGrantClick( int money, int stuFeel, int teaFeel )
        {
            // When DecreaseMoney returns false, the MoneyLess prompt is shown, the feels are not
            // changed and Finish is not called, so the player can choose again.
            if( !_school_info.DecreaseMoney( money ) )
            {
                _popup_control.SetPrompt( ConfManager.Instance.PromptKeys["MoneyLess"] );
                return;
            }
            _school_info.ChgStudentFeel( stuFeel );
            _school_info.ChgTeacherFeel( teaFeel );
            Finish();
            return;
        }

        protected virtual void OnNGrantClick( int stuFeel, int teaFeel )
        {
            _school_info.ChgStudentFeel( stuFeel );
            _school_info.ChgTeacherFeel( teaFeel );
            Finish();
            return;
        }
    }
}
