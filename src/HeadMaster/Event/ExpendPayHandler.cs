/*
 * Presents the expense bill for the previous month, summing wages, upkeep, living fee and loan fee
 * into _total_cost. If money exceeds the total, the player can view the sheet or pay. Otherwise
 * the only button is a loan when one is allowed, or breaking when it is not. Paying clears
 * ExpendFlag; a loan redraws this popup with fresh figures.
 */
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

namespace HeadMaster.Event
{
	public class ExpendPayHandler : CommonHandler
	{
		private int _total_cost;
		protected SheetControl _sheet_control;
		protected OverControl _over_control;
		protected LoanControl _loan_control;
		public ExpendPayHandler( GameObject panel, SchoolInfo school, IEventManager manager, GameObject sheet_panel, GameObject over_panel, GameObject loan_panel )
			: base( panel, school, manager )
		{
			_total_cost = 0;
			_popup_msg = ConfManager.Instance.PopupMsgs["ExpendPay"];
			_sheet_control = sheet_panel.GetComponent<SheetControl>();
			_over_control = over_panel.GetComponent<OverControl>();
			_loan_control = loan_panel.GetComponent<LoanControl>();
		}
		
		protected override void OnHandle( EventInfo info )
		{
			// The previous month wraps: a current month of 1 gives 0, which becomes 12.
			int month = _school_info.TimeManager.CurrentMonth - 1;
			month = month <= 0 ? 12 : month;
			int wage_cost = _school_info.TeacherInfo.TotalWage();
			int keep_cost = _school_info.HardwareInfo.GetKeepFee();
			int live_cost = _school_info.GetLiveFee( month );
			int loan_fee = _school_info.GetLoanFee();
			_total_cost = wage_cost + keep_cost + live_cost + loan_fee;
			_popup_control.SetTitle( _popup_msg.title );
			_popup_control.SetContent( string.Format(_popup_msg.content,
			                                         CommonTool.ValueToCStr( wage_cost ),
			                                         CommonTool.ValueToCStr( keep_cost ),
			                                         month,
			                                         CommonTool.ValueToCStr( live_cost ),
			                                         ConfManager.Instance.SchoolParams["LiveFee"],
			                                         CommonTool.ValueToCStr( loan_fee ),
			                                         CommonTool.ValueToCStr( _total_cost ) ) );
			// The comparison is strict, so money exactly equal to the total offers only loan or
			// break.
			if( _school_info.Money > _total_cost )
			{
				_popup_control.SetButton( PopupButton.Left, _popup_msg.left, ()=>OnSheetClick(month) );
				_popup_control.SetButton( PopupButton.Right, _popup_msg.right, OnPayClick );
			}
			else
			{
				if( _school_info.CanLoan() )
				{
					_popup_control.SetButton( PopupButton.Middle, _popup_msg.middle2, OnLoanClick );
				}
				else
				{
					_popup_control.SetButton( PopupButton.Middle, _popup_msg.middle, OnBreakClick );
				}
			}
		}
		
		private void OnSheetClick(int month)
		{
			_sheet_control.Show( month, null );
		}
		
		private void OnPayClick()
		{
			// The result of DecreaseMoney is checked again, and the popup stays open with a prompt
			// if it fails.
			if( !_school_info.DecreaseMoney( _total_cost ) )
			{
				_popup_control.SetPrompt( ConfManager.Instance.PromptKeys["MoneyLess"] );
				return;
			}
			
			// Clearing ExpendFlag stops ExpendPayTrigger from queuing the bill again.
			_school_info.PayLoanFee();
			_school_info.ExpendFlag = false;
			Finish();
		}
		
		private void OnLoanClick()
		{
			_loan_control.Show(OnLoanCall);
		}
		
		private void OnLoanCall()
		{
			// Buttons are reset and OnHandle reruns on the same event, so the new money balance
			// decides the buttons again.
			_popup_control.ResetButton();
			OnHandle( _event_info );
		}
		
		private void OnBreakClick()
		{
			_over_control.Show();
			_school_info.ExpendFlag = false;
			// The flag is cleared here too, so no further bill is queued.
			_school_info.Break = true;
			Finish();
		}
	}
}
