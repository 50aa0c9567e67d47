/*
 * Offers a bonus after an exam: the per-level bonus money multiplied by the number of grades that
 * currently exist. Granting pays it and raises student feeling, and declining lowers feeling by
 * the same configured amount. The budget button opens the budget panel without closing the popup.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class ExamineBonusHandler : CommonHandler
	{
		protected BudgetControl _budget_control;
		public ExamineBonusHandler( GameObject panel, SchoolInfo school, IEventManager manager, GameObject budget_panel )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["ExamineBonus"];
			_budget_control = budget_panel.GetComponent<BudgetControl>();
		}
		
		protected override void OnHandle( EventInfo info )
		{
			int test_id = info._args.ContainsKey("id") ? int.Parse( info._args["id"].ToString() ) : 0;
			StudentTest test = ConfManager.Instance.StudentTests[test_id];
			int grade_num = 0;
			int bonus_money = ConfManager.Instance.TestBonuss[_school_info.Level].money;
			// Grades count only when GetGradeInfo returns non-null; a bonus of 500 with two such
			// grades makes 1000.
			foreach( int grade in ConfManager.Instance.StudentGrades.Keys )
			{
				if( _school_info.StudentInfo.GetGradeInfo(grade, false) != null )
					grade_num++;
			}
			bonus_money *= grade_num;
			
			_popup_control.SetTitle( _popup_msg.title );
			_popup_control.SetContent( string.Format(_popup_msg.content, test.name, bonus_money) );
			_popup_control.SetButton( PopupButton.Left, _popup_msg.left, OnClick );
			_popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnBudgetClick );
			_popup_control.SetButton( PopupButton.Right, _popup_msg.right, ()=>OnGrantClick(bonus_money) );
		}
		
		protected virtual void OnBudgetClick()
		{
			_budget_control.Show(null);
		}
		
		protected virtual void OnGrantClick( int money )
		{
			// When money is short the popup stays open with a prompt, so the player can still
			// decline.
			if( !_school_info.DecreaseMoney( money ) )
			{
				_popup_control.SetPrompt( ConfManager.Instance.PromptKeys["MoneyLess"] );
				return;
			}
			
			_school_info.ChgStudentFeel( ConfManager.Instance.TestBonuss[_school_info.Level].feel );
			
			Finish();
		}
		
		protected override void OnClick()
		{
			_school_info.ChgStudentFeel( -ConfManager.Instance.TestBonuss[_school_info.Level].feel );
			
			Finish();
		}
	}
}
