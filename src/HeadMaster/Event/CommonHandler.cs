/*
 * Default event handler. It fills the popup title, text and middle button from _popup_msg, which
 * subclasses set in their constructors, and finishes the event on that click. OnFinish resets the
 * popup buttons once the event is done.
 */
using System;
using UnityEngine;

using HeadMaster.Data;

namespace HeadMaster.Event
{
    public class CommonHandler : EventHandler
    {
        public CommonHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school, manager)
        {
        }

        //事件处理
        protected override void OnHandle(EventInfo info)
        {
            _popup_control.SetTitle(_popup_msg.title);
            _popup_control.SetContent(_popup_msg.content);
            _popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnClick);
        }

        //事件处理完成
        protected override void OnFinish()
        {
            _popup_control.ResetButton();
        }

        //中间按钮点击
        protected virtual void OnClick()
        {
            Finish();
        }
    }
}
