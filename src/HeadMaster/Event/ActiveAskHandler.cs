/*
 * Shows the question popup for a configured school activity and records the player's answer. The
 * activity id comes from the event arguments. Its fee is read once and captured by the button
 * delegates, so the amount shown is the amount charged. Declining stores NHold, joining deducts
 * the fee and stores Hold, and both then finish the event. The middle button only opens the budget
 * panel, or the school state panel for holiday activities, and leaves the popup open.
 */
using UnityEngine;

using HeadMaster.Base;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class ActiveAskHandler : CommonHandler
    {
        /// <summary>
        /// Panels opened by the middle button; opening either one does not close the popup.
        /// </summary>
        private BudgetControl _budget_control;
        private SstateControl _state_control;

        public ActiveAskHandler(GameObject panel, SchoolInfo school, IEventManager manager, GameObject budget_panel, GameObject state_panel) : base(panel, school, manager)
        {
            // _popup_msg is set here, but OnHandle fills the popup from the activity config
            // instead.
            _popup_msg = ConfManager.Instance.PopupMsgs["ActiveAsk"];
            _budget_control = budget_panel.GetComponent<BudgetControl>();
            _state_control = state_panel.GetComponent<SstateControl>();
        }

        //事件处理
        protected override void OnHandle(EventInfo info)
        {
            // A missing id argument falls back to activity 0; a present one is parsed from its
            // string form.
            int id = !info._args.ContainsKey("id") ? 0 : int.Parse(info._args["id"].ToString());
            SchoolActive conf = ConfManager.Instance.SchoolActives[id];
            int total_fee = _school_info.GetMoney(conf.money_type);
            //根据不同类型展示界面
            switch(conf.type)
            {   
                // Each type formats ask_desc with different arguments. School activities get the
                // current year and the fee, teacher activities only the fee, and holiday
                // activities none.
                case (int)ActivityType.SchoolAt://学校活动
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.ask_desc, _school_info.TimeManager.CurrentYear, CommonTool.ValueToCStr(total_fee)));
                    _popup_control.SetButton(PopupButton.Left, conf.ask_left, delegate{OnNHoldClick(id);});
                    _popup_control.SetButton(PopupButton.Middle, conf.ask_middle, OnBudgetClick);
                    _popup_control.SetButton(PopupButton.Right, conf.ask_right, delegate{OnHoldClick(id, total_fee);});
                    break;
                case (int)ActivityType.StudentAt:
                    int year0, year1;
                    // year_flag 1 spans the current and next year; any other value spans the
                    // previous and current year. With current year 5 that is 5 and 6, or 4 and 5.
                    if(conf.year_flag == 1)
                    {
                        year0 = _school_info.TimeManager.CurrentYear;
                        year1 = year0+1;
                    }
                    else
                    {
                        year1 = _school_info.TimeManager.CurrentYear;
                        year0 = year1-1;
                    }
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.ask_desc, year0, year1, CommonTool.ValueToCStr(total_fee)));
                    _popup_control.SetButton(PopupButton.Left, conf.ask_left, delegate{OnNHoldClick(id);});
                    _popup_control.SetButton(PopupButton.Middle, conf.ask_middle, OnBudgetClick);
                    _popup_control.SetButton(PopupButton.Right, conf.ask_right, delegate{OnHoldClick(id, total_fee);});
                    break;
                case (int)ActivityType.TeacherAt:
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.ask_desc, CommonTool.ValueToCStr(total_fee)));
                    _popup_control.SetButton(PopupButton.Left, conf.ask_left, delegate{OnNHoldClick(id);});
                    _popup_control.SetButton(PopupButton.Middle, conf.ask_middle, OnBudgetClick);
                    _popup_control.SetButton(PopupButton.Right, conf.ask_right, delegate{OnHoldClick(id, total_fee);});
                    break;
                case (int)ActivityType.HolidayAt:
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(conf.ask_desc);
                    _popup_control.SetButton(PopupButton.Left, conf.ask_left, delegate{OnNHoldClick(id);});
                    _popup_control.SetButton(PopupButton.Middle, conf.ask_middle, OnStateClick);
                    _popup_control.SetButton(PopupButton.Right, conf.ask_right, delegate{OnHoldClick(id, total_fee);});
                    break;
            }
        }

        //拒绝按钮点击
        protected void OnNHoldClick(int id)
        {
            // NHold marks a refusal, which ActiveHoldHandler tests for.
            _school_info.ActivityInfo.SetActive(id, (int)ActivityHold.NHold);
            //完成处理
            Finish();
        }

        //参考预算按钮点击
        protected void OnBudgetClick()
        {
            _budget_control.Show(null);
        }

        //查看详情按钮点击        
        protected void OnStateClick()
        {
            _state_control.Show(null);
        }

        //参加按钮点击      
        protected void OnHoldClick(int id, int fee)
        {
            //检查本次报名费用是否充足
            if(!_school_info.DecreaseMoney(fee))
            {
                // With too little money, the popup stays open with a prompt and no state is
                // stored.
                _popup_control.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
                return;
            }
            //设置活动状态
            _school_info.ActivityInfo.SetActive(id, (int)ActivityHold.Hold);
            //完成处理
            Finish();
        }
    }
}
