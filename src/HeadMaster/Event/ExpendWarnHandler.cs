/*
 * Warns of the coming expense, showing the current month. The budget button opens the budget panel
 * without closing the popup. Acknowledging sets ExpendFlag, so that ExpendPayTrigger will then
 * queue the bill.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class ExpendWarnHandler : CommonHandler
	{
		private BudgetControl _budget_control;
		public ExpendWarnHandler( GameObject panel, SchoolInfo school, IEventManager manager, GameObject budget_panel )
			: base( panel, school, manager )
		{
			_popup_msg = ConfManager.Instance.PopupMsgs["ExpendWarn"];
			_budget_control = budget_panel.GetComponent<BudgetControl>();
		}
		
		protected override void OnHandle( EventInfo info )
		{
			_popup_control.SetTitle( _popup_msg.title );
			_popup_control.SetContent( string.Format( _popup_msg.content, _school_info.TimeManager.CurrentMonth ) );
			_popup_control.SetButton( PopupButton.Left, _popup_msg.left, OnBudgetClick );
			_popup_control.SetButton( PopupButton.Right, _popup_msg.right, OnClick );
		}
		
		private void OnBudgetClick()
		{
			_budget_control.Show(null);
		}
		
		protected override void OnClick()
		{
			// Without this flag, ExpendPayTrigger's work ticks queue nothing.
			_school_info.ExpendFlag = true;
			Finish();
		}
	}
}
