/*
 * Shows the teacher retirement popup and, on confirmation, asks TeacherInfo to process the
 * retirements before finishing the event.
 */
using UnityEngine;
using UnityEngine.Events;

using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    /// <summary>
    /// 教师退休，处理器。
    /// </summary>
    public class TeacherRetireHandler : CommonHandler
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="panel">面板游戏对象</param>
        public TeacherRetireHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school,
            manager)
        {
            _popup_msg = ConfManager.Instance.PopupMsgs["TeacherRetire"];
        }

        /// <summary>
        /// 事件处理的处理函数。
        /// </summary>
        /// <param name="info">事件参数</param>
        protected override void OnHandle(EventInfo info)
        {
            int sl = ConfManager.Instance.SchoolParams["TeacherSLevel"];
            int al = ConfManager.Instance.SchoolParams["TeacherALevel"];
            // The total comes from the event's "count" argument, with 0 when it is absent. The
            // per-level counts are read live for the two levels named by the school parameters.
            int total = (info._args.ContainsKey("count") ? int.Parse(info._args["count"].ToString()) : 0);
            int sl_count = _school_info.TeacherInfo.RetireLCount(sl);
            int al_count = _school_info.TeacherInfo.RetireLCount(al);
            _popup_control.SetTitle(_popup_msg.title);
            // Template slots: {0} total, {1} and {2} the first level's name and count, {3} and {4}
            // the second level's name and count.
            _popup_control.SetContent(string.Format(_popup_msg.content, total,
                ConfManager.Instance.TeacherLevels[sl].name, sl_count, ConfManager.Instance.TeacherLevels[al].name,
                al_count));
            _popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnClick);
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        protected override void OnClick()
        {
            // Retirements are applied only after the player confirms.
            _school_info.TeacherInfo.RetireHandle();
            Finish();
        }
    }
}
