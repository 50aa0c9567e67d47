/*
 * Shows the outcome popup for an activity on its hold date and applies its effect. OnHandle
 * branches on the stored answer: NHold gets the refusal text and nhold_effect, and any other
 * stored state takes the participation path. On closing, the refusal path stores NHold again. The
 * participation path stores keep_days as the activity's state, replacing the Hold marker.
 */
using UnityEngine;

using HeadMaster.Base;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class ActiveHoldHandler : CommonHandler
    {        
        public ActiveHoldHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["ActiveHold"];
        }
        
        //事件处理
        protected override void OnHandle(EventInfo info)
        {
            // A missing id argument falls back to activity 0.
            int id = !info._args.ContainsKey("id") ? 0 : int.Parse(info._args["id"].ToString());
            SchoolActive conf = ConfManager.Instance.SchoolActives[id];
            //拒绝时处理
            if(_school_info.ActivityInfo.GetActive(id) == (int)ActivityHold.NHold)
            {
                NHoldHandle(conf);
            }
            //参加时处理
            else
            {
                HoldHandle(conf);
            }
        }

        //拒绝处理
        protected void NHoldHandle(SchoolActive conf)
        {
            _popup_control.PlaySound(conf.nhold_sound);
            //未参加界面处理
            _popup_control.SetTitle(conf.name);
            _popup_control.SetContent(conf.nhold_desc);
            // The effect is applied only when the button is clicked, not when the popup opens.
            _popup_control.SetButton(PopupButton.Middle, conf.nhold_middle, delegate{OnNHoldClick(conf);});
        }

        //参加处理
        protected void HoldHandle(SchoolActive conf)
        {
            _popup_control.PlaySound(conf.hold_sound);
            // The fee is only displayed here; it was already deducted when the player joined in
            // ActiveAskHandler.
            int total_fee = _school_info.GetMoney(conf.money_type);
            //根据不同类型来展示界面
            switch(conf.type)
            {
                case (int)ActivityType.SchoolAt://学校活动
                    // School activities draw a donation once, show it, and pass the same value to
                    // OnHoldClick, where it replaces hold_effect as the amount added.
                    int get_money = _school_info.StudentInfo.GenerateDonate();
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(string.Format(conf.hold_desc, _school_info.TimeManager.CurrentYear, CommonTool.ValueToCStr(total_fee), CommonTool.ValueToCStr(get_money)));
                    _popup_control.SetButton(PopupButton.Middle, conf.hold_middle, delegate{OnHoldClick(conf, get_money);});
                    break;
                case (int)ActivityType.StudentAt://学生活动
                    // Uses the same year span rule as the ask popup: year_flag 1 gives the current
                    // and next year, otherwise the previous and current year.
                    int year0, year1;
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
                    _popup_control.SetContent(string.Format(conf.hold_desc, year0, year1, CommonTool.ValueToCStr(total_fee)));
		            _popup_control.SetButton(PopupButton.Middle, conf.hold_middle, delegate{OnHoldClick(conf);});
                    break;
                // Teacher and holiday activities show hold_desc without formatting it.
                case (int)ActivityType.TeacherAt://教师活动
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(conf.hold_desc);
		            _popup_control.SetButton(PopupButton.Middle, conf.hold_middle, delegate{OnHoldClick(conf);});
                    break;
                case (int)ActivityType.HolidayAt://节日活动
                    _popup_control.SetTitle(conf.name);
                    _popup_control.SetContent(conf.hold_desc);
		            _popup_control.SetButton(PopupButton.Middle, conf.hold_middle, delegate{OnHoldClick(conf);});
                    break;
            }
        }

        //拒绝按钮点击
        protected void OnNHoldClick(SchoolActive conf)
        {
            //添加额外效果
            _school_info.AddValue(conf.effect_type, conf.nhold_effect);
            //设置活动状态
            _school_info.ActivityInfo.SetActive(conf.id, (int)ActivityHold.NHold);
            //完成处理
            Finish();
        }
        
        //参加按钮点击
        protected void OnHoldClick(SchoolActive conf)
        {
            //添加额外效果
            _school_info.AddValue(conf.effect_type, conf.hold_effect);
            //设置活动状态
            _school_info.ActivityInfo.SetActive(conf.id, conf.keep_days);
            //完成处理
            Finish();
        }

        //参加按钮点击
        protected void OnHoldClick(SchoolActive conf, int value)
        {
            //添加额外效果
            _school_info.AddValue(conf.effect_type, value);
            //设置活动状态
            _school_info.ActivityInfo.SetActive(conf.id, conf.keep_days);
            //完成处理
            Finish();
        }
    }
}
