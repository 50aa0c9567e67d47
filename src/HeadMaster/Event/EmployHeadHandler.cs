/*
 * Popup handlers for two teacher hiring flows, one where hiring costs money and one without a
 * cost. The start and stop handlers only show their configured message. Each work handler reads a
 * candidate from the event arguments into fields in OnHandle, and its buttons use those fields
 * later. Declining calls EmployHandle; the middle button opens the teacher state panel without
 * finishing; hiring calls EmployHandle and adds the teacher with the stored level, subject and
 * birth year.
 */
using UnityEngine;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
	public class HeadEmployStartHandler : CommonHandler
    {
		public HeadEmployStartHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
			_popup_msg = ConfManager.Instance.PopupMsgs["HeadEmployStart"];
        }
	}	

	public class HeadEmployWorkHandler : CommonHandler
    {
		/// <summary>
		/// Candidate data is kept between OnHandle and the button clicks, and each OnHandle
		/// overwrites it.
		/// </summary>
		private int _level;
		private int _subject;
		private int _wage;
		private int _cost;
		private int _birth;
		private TstateControl _state_control;

		public HeadEmployWorkHandler(GameObject panel, SchoolInfo school, IEventManager manager, GameObject state_panel) : base(panel, school, manager)
        {
			_level = 0;
			_subject = 0;
			_wage = 0;
			_cost = 0;
			_birth = 0;
			_popup_msg = ConfManager.Instance.PopupMsgs["HeadEmployWork"];
			_state_control = state_panel.GetComponent<TstateControl>();
        }

		//事件处理
        protected override void OnHandle(EventInfo info)
        {
			//取得老师信息
			_level = !info._args.ContainsKey("level") ? 0 : int.Parse(info._args["level"].ToString());
			_subject = !info._args.ContainsKey("subject") ? 0 : int.Parse(info._args["subject"].ToString());
			_wage = !info._args.ContainsKey("wage") ? 0 : int.Parse(info._args["wage"].ToString());
			_cost = !info._args.ContainsKey("cost") ? 0 : int.Parse(info._args["cost"].ToString());
			//出生年份
			if(info._args.ContainsKey("birth"))
			{
				_birth = int.Parse(info._args["birth"].ToString());
			}
			else
			{
				// Without a birth argument, a random age for the level is drawn once and turned
				// into a birth year. The age shown (current year minus birth) therefore equals the
				// drawn age: year 40 and age 28 give birth 12, and hiring uses that same birth
				// year.
				_birth = _school_info.TimeManager.CurrentYear - ConfManager.Instance.RandomTeacherAge(_level);
			}
			_popup_control.SetTitle(_popup_msg.title);
			// The content arguments, in order, are age, level name, subject name, wage and cost.
			_popup_control.SetContent(string.Format(_popup_msg.content, _school_info.TimeManager.CurrentYear-_birth, 
			                                        ConfManager.Instance.TeacherLevels[_level].name, ConfManager.Instance.TeachSubjects[_subject].name,
			                                        _wage, _cost));
			_popup_control.SetButton(PopupButton.Left, _popup_msg.left, OnClick);
			_popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnStateClick);
			_popup_control.SetButton(PopupButton.Right, _popup_msg.right, OnEmployClick);
		}		

		//按钮点击
		protected override void OnClick()
		{
			//不招聘
			_school_info.PolicyInfo.EmployHandle();
			//完成处理
			Finish();
		}

		//查看详情按钮点击
		private void OnStateClick()
		{
			// Opening the state panel leaves the popup and the candidate unchanged.
			_state_control.Show(null);
		}

		//招聘按钮点击
		protected void OnEmployClick()
		{
			//检查本次报名费用是否充足
			if(!_school_info.DecreaseMoney(_cost))
			{
				// With too little money, the prompt is shown, the popup stays open, and nothing is
				// hired.
				_popup_control.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
				return;
			}
			//招聘处理
			_school_info.PolicyInfo.EmployHandle();
			// EmployHandle runs before AppendTeacher, and it runs on both the decline and hire
			// paths.
			_school_info.TeacherInfo.AppendTeacher(_level, _subject, _birth);
			//完成处理
			Finish();
		}
	}

    public class HeadEmployStopHandler : CommonHandler
    {
		public HeadEmployStopHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
			_popup_msg = ConfManager.Instance.PopupMsgs["HeadEmployStop"];
        }
	}
		
	public class SelfEmployStartHandler : CommonHandler
    {
		public SelfEmployStartHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
			_popup_msg = ConfManager.Instance.PopupMsgs["SelfEmployStart"];
        }
	}	

	public class SelfEmployWorkHandler : CommonHandler
    {
		/// <summary>
		/// Same candidate fields as the paid flow, without a cost.
		/// </summary>
		private int _level;
		private int _subject;
		private int _wage;
		private int _birth;
		private TstateControl _state_control;

		public SelfEmployWorkHandler(GameObject panel, SchoolInfo school, IEventManager manager, GameObject state_panel) : base(panel, school, manager)
        {
			_level = 0;
			_subject = 0;
			_wage = 0;
			_birth = 0;
			_popup_msg = ConfManager.Instance.PopupMsgs["SelfEmployWork"];
			_state_control = state_panel.GetComponent<TstateControl>();
        }

		//事件处理
        protected override void OnHandle(EventInfo info)
        {
			//取得老师信息
			_level = !info._args.ContainsKey("level") ? 0 : int.Parse(info._args["level"].ToString());
			_subject = !info._args.ContainsKey("subject") ? 0 : int.Parse(info._args["subject"].ToString());
			_wage = !info._args.ContainsKey("wage") ? 0 : int.Parse(info._args["wage"].ToString());
			//出生年份
			if(info._args.ContainsKey("birth"))
			{
				_birth = int.Parse(info._args["birth"].ToString());
			}
			else
			{
				// The birth year is fixed here by the same rule as in the paid flow, so the
				// displayed age and the hired teacher agree.
				_birth = _school_info.TimeManager.CurrentYear - ConfManager.Instance.RandomTeacherAge(_level);
			}
			_popup_control.SetTitle(_popup_msg.title);
			// This content takes no cost argument: age, level name, subject name and wage.
			_popup_control.SetContent(string.Format(_popup_msg.content, _school_info.TimeManager.CurrentYear-_birth, 
			                                        ConfManager.Instance.TeacherLevels[_level].name, ConfManager.Instance.TeachSubjects[_subject].name,
			                                        _wage));
			_popup_control.SetButton(PopupButton.Left, _popup_msg.left, OnClick);
			_popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnStateClick);
			_popup_control.SetButton(PopupButton.Right, _popup_msg.right, OnEmployClick);
		}		

		//按钮点击
		protected override void OnClick()
		{
			//不招聘
			_school_info.PolicyInfo.EmployHandle();
			//完成处理
			Finish();
		}

		//查看详情按钮点击
		private void OnStateClick()
		{
			_state_control.Show(null);
		}

		//招聘按钮点击
		protected void OnEmployClick()
		{
			//招聘处理
			_school_info.PolicyInfo.EmployHandle();
			// Hiring here deducts no money, so it cannot fail for lack of funds.
			_school_info.TeacherInfo.AppendTeacher(_level, _subject, _birth);
			//完成处理
			Finish();
		}
	}

    public class SelfEmployStopHandler : CommonHandler
    {
		public SelfEmployStopHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
			_popup_msg = ConfManager.Instance.PopupMsgs["SelfEmployStop"];
        }	    
	}	
}
