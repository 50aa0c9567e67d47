/*
 * Tracks school activities and whether one has been sponsored in the current month, as a
 * CommonInfo driven by the school's day and month events. _active_dict maps an activity id to its
 * remaining days; DayHandle counts each positive entry down by one, sets it to -1 when it reaches
 * zero and raises OnActiveOver for it, then raises OnDataRefresh if any entry was counting.
 * MonthHandle records the new month and clears the sponsor flag. Pack and Init(Hashtable) carry
 * the flag, the month and the activity table under the keys sponsor, sponsorm and active.
 */
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;

namespace HeadMaster.Data
{
    public class ActivityInfo : CommonInfo
    {
        private bool _sponsor_flag;
        private int _sponsor_month;
        private Dictionary<int, int> _active_dict;

        public event RefreshEvent OnDataRefresh;
        public event ChangeEvent OnActiveOver;

        public ActivityInfo(SchoolInfo school)
            : base(school)
        {
            _sponsor_month = -1;
            _sponsor_flag = false;
            _active_dict = new Dictionary<int, int>();
        }

        #region 基础方法
        public bool SponsorFlag
        {
            get { return _sponsor_flag; }
            set { _sponsor_flag = value; }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 判断是否可以举办
        /// </summary>
        public bool CanSponsor()
        {
            // Sponsoring is blocked only when the flag is set and the stored month equals the
            // current one; a flag set with a different stored month still allows it.
            if(_sponsor_month == _school_info.TimeManager.CurrentMonth && _sponsor_flag)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 当前是否有活动
        /// </summary>
        public bool IsActiving()
        {
            // Values of zero or below, including the -1 written when an activity ends, count as
            // inactive.
            foreach (int day in this._active_dict.Values)
            {
                if (day > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取活动结束天数
        /// </summary>
        public int GetActive(int id)
        {
            if (this._active_dict.ContainsKey(id))
            {
                return this._active_dict[id];
            }
            // -1 means the id was never set; an ended activity also reads -1, because DayHandle
            // writes that value.
            return -1;
        }

        /// <summary>
        /// 设置活动
        /// </summary>
        public void SetActive(int id, int value)
        {
            this._active_dict[id] = value;
        }

        #endregion

        #region 工具函数
        /// <summary>
        /// 天数处理
        /// </summary>
        protected override void DayHandle()
        {
            //is refresh
            bool flag = false;

            // Ids are collected first and decremented in a second loop, so the dictionary is never
            // written while it is being enumerated.
            List<int> keys = new List<int>();
            foreach(KeyValuePair<int, int> data in this._active_dict)
            {
                if(data.Value > 0 )
                {
                    keys.Add(data.Key);
                    flag = true;
                }
            }

            foreach (int id in keys)
            {
                --this._active_dict[id];
                // Example: an activity with 1 day left drops to 0 and is rewritten to -1 at once,
                // so later days skip it and OnActiveOver fires once for it.
                if (0 == this._active_dict[id])
                {
                    this._active_dict[id] = -1;
                    this.DoChangeEvent(OnActiveOver, id);
                }
            }

            // The refresh also fires on the day an activity ends, because flag is set before the
            // countdown.
            if (flag)
            {
                this.DoRefreshEvent(OnDataRefresh);
            }
        }

        /// <summary>
        /// 月数处理
        /// </summary>
        protected override void MonthHandle()
        {
            // The month is recorded at every month change, so CanSponsor then blocks only if the
            // flag is set again within this month.
            this._sponsor_month = _school_info.TimeManager.CurrentMonth;
            this._sponsor_flag = false;
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
            _sponsor_month = -1;
            _sponsor_flag = false;
            this._active_dict.Clear();
        }

        /// <summary>
        /// 创建初始化数据
        /// </summary>
        public override void Init()
        {
            this.Reset();
            // A new school starts at the current month instead of the -1 that Reset leaves.
            this._sponsor_month = _school_info.TimeManager.CurrentMonth;
        }

        /// <summary>
        /// 根据哈希表初始化
        /// </summary>
        public override void Init(Hashtable table)
        {
            this.Reset();
            if (null == table)
            {
                return;
            }

            //是否举办了活动
            this._sponsor_flag = table.ContainsKey("sponsor") ? bool.Parse(table["sponsor"].ToString()) : _sponsor_flag;
            //举办的月份
            this._sponsor_month = table.ContainsKey("sponsorm") ? int.Parse(table["sponsorm"].ToString()) : _sponsor_month;
            // A saved month below zero, or an absent sponsorm key that leaves Reset's -1, is
            // replaced by the current month.
            if(this._sponsor_month < 0 )
            {
                this._sponsor_month = _school_info.TimeManager.CurrentMonth;
            }
            //活动
            if (table.ContainsKey("active"))
            {
                // Entries are decoded into the dictionary that Reset cleared above.
                HashCodeTool.Decode(table["active"] as Hashtable, this._active_dict);
            }

        }
        #endregion

        #region 对象装箱拆箱
        /// <summary>
        /// 装箱
        /// </summary>
        public override Hashtable Pack()
        {
            return new Hashtable(){
                {"sponsor",this._sponsor_flag},
                {"sponsorm",this._sponsor_month},
                {"active",HashCodeTool.Encode(this._active_dict)}
            };
        }
        #endregion
    }
}
