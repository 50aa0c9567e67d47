/*
 * Base for data sections tied to a SchoolInfo. The constructor subscribes the virtual DayHandle
 * and MonthHandle to the school's TimeManager day and month events, so a subclass receives
 * periodic calls by overriding them. The Do helpers invoke an event delegate only when it has
 * subscribers.
 */
using HeadMaster.Base;

namespace HeadMaster.Data
{
    /// <summary>
    /// 公用信息
    /// </summary>
    public abstract class CommonInfo : BasicInfo
    {
        protected SchoolInfo _school_info;

        public CommonInfo(SchoolInfo school)
        {
            _school_info = school;
            // school and its TimeManager must be non-null when a section is constructed, because
            // the subscription happens here.
            _school_info.TimeManager.OnDayChange += this.DayHandle;
            _school_info.TimeManager.OnMonthChange += this.MonthHandle;
        }

        #region 事件触发函数
        /// <summary>
        /// The null check matters because a C# event with no subscribers is null, and invoking it
        /// would throw.
        /// </summary>
        protected void DoChangeEvent(ChangeEvent change_event, int value)
        {
            if(null != change_event)
            {
                change_event(value);
            }
        }

        protected void DoChangeEvent(ChangeLEvent change_event, long value)
        {
            if (null != change_event)
            {
                change_event(value);
            }
        }

        protected void DoPromptEvent(PromptEvent prompt_event, string info)
        {
            if(null != prompt_event)
            {
                prompt_event(info);
            }
        }

        protected void DoRefreshEvent(RefreshEvent refresh_event)
        {
            if(null != refresh_event)
            {
                refresh_event();
            }
        }
        #endregion

        #region 工具函数
        /// <summary>
        /// 天数处理
        /// </summary>
        protected virtual void DayHandle()
        {
        }

        /// <summary>
        /// 月数处理
        /// </summary>
        protected virtual void MonthHandle()
        {
        }
        #endregion
    }
}
