/*
 * Keeps the in-game calendar. It counts real seconds while the stage is in its Work state, and
 * advances one day each time the count reaches the configured day length. Crossing a month or year
 * boundary raises events in year, month, day order, so listeners of finer units see the updated
 * coarser fields. Dates can also be packed into one int as year*10000 + month*100 + day and split
 * back.
 */
using System.Collections.Generic;

using UnityEngine;

using HeadMaster.Base;

//------时间管理器
public class TimeManager : ITimeManager {
    #region 字段定义
    private int _current_year;              //------当前年
    private int _current_month;             //------当前月
    private int _current_day;               //------当前日

    /// <summary>
    /// Seconds gathered toward the next day; it is reset whenever a day passes or the stage leaves
    /// Work.
    /// </summary>
    private float _day_stamp;               //------天统计量，达到数值就切换为新的一天
    private float _day_length;              //------一天的长度，单位为秒

    /// <summary>
    /// Month numbers not found in either set take the February path in IncreaseDay.
    /// </summary>
    private HashSet<int> _big_months;      //------包含31天的月
    private HashSet<int> _small_months;      //------包含30天的月
    #endregion

    #region
    private StageManager _stage_manager;    //------顶层管理器
    #endregion

    #region 构造析构
    public TimeManager(StageManager manager, float day_length) {
        _day_stamp = 0f;
        _current_year = 0;
        _current_month = 0;
        _current_day = 0;

        _stage_manager = manager;
        _day_length = day_length;

        _big_months = new HashSet<int>();
        _small_months = new HashSet<int>();

        _big_months.Add(1);
        _big_months.Add(3);
        _big_months.Add(5);
        _big_months.Add(7);
        _big_months.Add(8);
        _big_months.Add(10);
        _big_months.Add(12);

        _small_months.Add(4);
        _small_months.Add(6);
        _small_months.Add(9);
        _small_months.Add(11);
    }
    #endregion

    #region 组件事件
    #endregion

    #region 系统回调
    #endregion

    #region 公共方法
    public event TimeEvent OnDayChange;
    public event TimeEvent OnMonthChange;
    public event TimeEvent OnYearChange;
    public int CurrentYear {
        get { return _current_year; }
    }
    public int CurrentMonth {
        get { return _current_month; }
    }
    public int CurrentDay {
        get { return _current_day; }
    }
    /// <summary>
    /// Sets the date directly without raising any change events, and drops progress toward the next
    /// day.
    /// </summary>
    public void Init(int year, int month, int day) {
        _day_stamp = 0f;
        _current_year = year;
        _current_month = month;
        _current_day = day;
    }
    public void Work() {
        // Outside Work, the partial progress is thrown away, so a paused stage restarts a full day
        // length on resume.
        if(StageState.Work != _stage_manager.State) {
            _day_stamp = 0f;
            return;
        }
        _day_stamp += Time.deltaTime;
        // At most one day advances per call. With a 2-second day, frames adding up to 2.1 seconds
        // advance one day and reset the count to 0.
        if(_day_stamp >= _day_length) {
            _day_stamp = 0f;
            IncreaseDay();
        }
    }
    /// <summary>
    /// For example, year 3, month 5, day 7 encodes as 30507. This assumes month and day stay below
    /// 100.
    /// </summary>
    public int EncodeTime() {
        return _current_year * 10000 + _current_month * 100 + _current_day;
    }
    public void DecodeTime(int time, out int year, out int month, out int day) {
        // The reverse split of 30507 gives 30507/10000 = 3, (30507%10000)/100 = 5, and 30507%100 =
        // 7.
        year = time / 10000;
        month = (time % 10000) / 100;
        day = time % 100;
    }
    #endregion

    #region 私有方法
    private void DoDayChange() {
        if (null != OnDayChange) {
            OnDayChange();
        }
    }
    private void DoMonthChange() {
        if (null != OnMonthChange) {
            OnMonthChange();
        }
    }
    private void DoYearChange() {
        if (null != OnYearChange) {
            OnYearChange();
        }
    }
    // -------更新日期
    private void IncreaseDay() {
        // Only a 31-day month can be December, so only this branch rolls the year; the other
        // branches just move to the next month.
        if (_big_months.Contains(_current_month)) {
            if (_current_day + 1 > 31) {
                if (_current_month + 1 > 12) {
                    _current_year ++;
                    _current_month = 1;
                    _current_day = 1;
                    DoYearChange();
                    DoMonthChange();
                    DoDayChange();
                } else {
                    _current_month ++;
                    _current_day = 1;
                    DoMonthChange();
                    DoDayChange();
                }
            } else {
                _current_day ++;
                DoDayChange();
            }
        } else if (_small_months.Contains(_current_month)) {
            if (_current_day + 1 > 30) {
                _current_month ++;
                _current_day = 1;
                DoMonthChange();
                DoDayChange();
            } else {
                _current_day ++;
                DoDayChange();
            }
        } else if(0 == _current_year % 400 || (0 != _current_year % 100 && 0 == _current_year % 4)) {
            if (_current_day + 1 > 29) {
                _current_month ++;
                _current_day = 1;
                DoMonthChange();
                DoDayChange();
            } else {
                _current_day ++;
                DoDayChange();
            }
        } else {
            if (_current_day + 1 > 28) {
                _current_month ++;
                _current_day = 1;
                DoMonthChange();
                DoDayChange();
            } else {
                _current_day ++;
                DoDayChange();
            }
        }
    }
    #endregion

    #region 类函数重写
    #endregion
}
