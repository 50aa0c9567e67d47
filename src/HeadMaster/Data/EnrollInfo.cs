/*
 * Runs a school's student enrollment rounds and keeps snapshots of finished ones. StartEnroll
 * opens a round: it stores the plan, fees and ratio and snapshots the school's level and repute.
 * Each EnrollStat call with a batch adds the new students and restarts a random cooldown, which
 * DayHandle counts down daily, and EnrollState reports when the next batch is due. StopEnroll
 * archives the round as EnrollData in slot 1, shifting older rounds down, and returns the round
 * fields to idle. GradePlan and GradeTarget turn archived slots into student targets through
 * ConfManager.CalcEnrollCount, and both classes save and load through Pack and Init(Hashtable).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    public class EnrollData : BasicInfo
    {
        /// <summary>
        /// The ratio is a percent and starts at 100. Ratio rounds it to an integer, and GradePlan
        /// divides by 100.
        /// </summary>
        private float _ratio;
        private int _charge;
        private int _spend;
        private int _level;
        private int _repute;

        public EnrollData()
        {
            _ratio = 100.0f;
            _charge = 0;
            _spend = 0;
            _level = 1;
            _repute = 0; 
        }

        /* property */
        public int Ratio
        {
            get
            {
                // Adding 0.5 before the cast rounds half up for non-negative values: 49.5 becomes
                // 50 and 49.4 becomes 49.
                return (int)(_ratio + 0.5);
            }
        }

        public float RatioF
        {
            get
            {
                return _ratio;
            }
            set
            {
                _ratio = value;
            }
        }

        public int Charge
        {
            get
            {
                return _charge;
            }
            set
            {
                _charge = value;
            }
        }

        public int Spend
        {
            get
            {
                return _spend;
            }
            set
            {
                _spend = value;
            }
        }

        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        public int Repute
        {
            get
            {
                return _repute;
            }
            set
            {
                _repute = value;
            }
        }

        /* Interface */
        /* Base interface */
        private void Reset()
        {
            _ratio = 100.0f;
            _charge = 0;
            _spend = 0;
            _level = 1;
            _repute = 0;
        }

        public override void Init()
        {
            Reset();
        }

        /* Inherit interface */
        public override void Init(Hashtable table)
        {
            Reset();
            if (table == null)
                return;
            _ratio = 100.0f;
            _charge = 0;
            _spend = 0;
            _level = 1;
            _repute = 0; 
            // Each field keeps its reset default when its key is absent. Values are read through
            // ToString, so boxed numbers and strings both parse.
            _ratio = (!table.ContainsKey("ratio")) ? _ratio : float.Parse(table["ratio"].ToString());
            _charge = (!table.ContainsKey("charge")) ? _charge : int.Parse(table["charge"].ToString());
            _spend = (!table.ContainsKey("spend")) ? _spend : int.Parse(table["spend"].ToString());
            _level = (!table.ContainsKey("level")) ? _level : int.Parse(table["level"].ToString());
            _repute = (!table.ContainsKey("repute")) ? _repute : int.Parse(table["repute"].ToString());
        }

        public override Hashtable Pack()
        {
            Hashtable table = new Hashtable();
            // These key names must match the ones Init reads for a save to load back.
            table["ratio"] = _ratio;
            table["charge"] = _charge;
            table["spend"] = _spend;
            table["level"] = _level;
            table["repute"] = _repute;
            return table;
        }
    }

    public class EnrollInfo : CommonInfo
    {
        private int _plan_count;  /* 招生计划 */
        private float _enroll_ratio; /* 招生比例 */
        private int _enroll_charge; /* 本次招生应缴纳的招生费 */ 
        private int _enroll_cost;   /* 本次招生花费 */
        private int _school_level; /* 招生时的学校口碑 */
        private int _school_repute; /* 招生时的学校知名度 */
        private bool _enroll_flag;  /* 招生标识 */
        /// <summary>
        /// Counts down one per day in DayHandle. EnrollState is true only when it reaches exactly
        /// 0, and -1 stays put because only positive values are decremented.
        /// </summary>
        private int _enroll_state;  /* 招生状态 -1->完成 大于0表示距离下次 */
        private int _enroll_count; /* 招生人数 */
        private int _enroll_times; /* 招生次数 */
        private int _enroll_fee;   /* 招生费 */
        private int _transfer_state; /* 转学状态 大于0表示距离下次 */
        private Dictionary<int, int> _students; /* 新入学生 grade->count */
        /// <summary>
        /// Archived rounds keyed 1 to 3 by StopEnroll, with 1 the latest. GradeEnroll, GradePlan
        /// and GradeTarget look them up by that key.
        /// </summary>
        private Dictionary<int, EnrollData> _enroll_datas; /* 招生数据 */

        public EnrollInfo(SchoolInfo school) : base(school)
        {
            _plan_count = 0;
            _enroll_ratio = 0.0f;
            _enroll_flag = false;
            _enroll_state = -1;
            _enroll_charge = 0;
            _enroll_cost = 0;
            _school_level = 1;
            _school_repute = 0; 
            _enroll_count = 0;
            _enroll_times = 0;
            _enroll_fee = 0;
            _transfer_state = 0;
            
            _students = new Dictionary<int, int>();
            _enroll_datas = new Dictionary<int, EnrollData>();
        }

        /* property */
        public int PlanCount
        {
            get
            {
                return _plan_count;
            }
        }

        public int EnrollRatio
        {
            get
            {
                return (int)(_enroll_ratio + 0.5);
            }
        }

        public int EnrollCharge
        {
            get
            {
                return _enroll_charge;
            }
        }

        public int EnrollCost
        {
            get
            {
                return _enroll_cost;
            }
        }

        public int SchoolLevel
        {
            get
            {
                return _school_level;
            }
        }

        public int SchoolRepute
        {
            get
            {
                return _school_repute;
            }
        }

        public bool EnrollFlag
        {
            get
            {
                return _enroll_flag;
            }
        }

        public bool EnrollState
        {
            get
            {
                return _enroll_state == 0;
            }
        }

        public int EnrollCount
        {
            get
            {
                return _enroll_count;
            }
        }

        public int EnrollTimes
        {
            get
            {
                return _enroll_times;
            }
        }

        public int EnrollFee
        {
            get
            {
                return _enroll_fee;
            }
        }

        /// <summary>
        /// True when the transfer countdown is 0, which is also its starting and reset value, so a
        /// transfer is allowed until TransferStat sets a new delay.
        /// </summary>
        public bool TransferState
        {
            get
            {
                return _transfer_state == 0;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so a caller's changes alter the stored per-grade counts.
        /// </summary>
        public Dictionary<int, int> Students
        {
            get
            {
                return _students;
            }
        }

        /* function */
        public void TransferStat()
        {
            // The upper bound gets +1 because Random excludes its maximum, so that
            // TransferCDMax itself can be drawn.
            _transfer_state = ConfManager.Instance.Random(
                    ConfManager.Instance.SchoolParams["TransferCDMin"],
                    ConfManager.Instance.SchoolParams["TransferCDMax"] + 1);
        }

        /// <summary>
        /// Starts a new enrollment cooldown over the same inclusive EnrollCDMin to EnrollCDMax
        /// range, without recording any students.
        /// </summary>
        public void EnrollStat()
        {
            _enroll_state = ConfManager.Instance.Random(
                    ConfManager.Instance.SchoolParams["EnrollCDMin"],
                    ConfManager.Instance.SchoolParams["EnrollCDMax"] + 1);
        }

        public void EnrollStat(Dictionary<int, int> students, int total_fee, int count)
        {
            // Ignored outside an open round, so a batch arriving after StopEnroll changes nothing,
            // not even the cooldown.
            if (!_enroll_flag)
                return;
            ++_enroll_times;
            _enroll_count += count;
            _enroll_fee += total_fee;
            // Merges the batch into the round's per-grade totals. For example, {1:5} followed by
            // {1:3, 2:4} gives {1:8, 2:4}.
            foreach(KeyValuePair<int, int> kv in students)
            {
                if (_students.ContainsKey(kv.Key))
                    _students[kv.Key] += kv.Value;
                else
                    _students[kv.Key] = kv.Value;
            }
            // The countdown restarts after each batch, so EnrollState stays false until DayHandle
            // brings it back to 0.
            _enroll_state = ConfManager.Instance.Random(
                    ConfManager.Instance.SchoolParams["EnrollCDMin"],
                    ConfManager.Instance.SchoolParams["EnrollCDMax"] + 1);
        }
        
        public void StartEnroll(int cost, int charge, int count, float ratio)
        {
            _plan_count = count;
            _enroll_ratio = ratio;
            _enroll_charge = charge;
            _enroll_cost = cost;
            _enroll_flag = true;
            // State 0 makes EnrollState true at once, so the first batch is due without a
            // cooldown. The school's level and repute are fixed here for the whole round.
            _enroll_state = 0;
            _enroll_count = 0;
            _enroll_times = 0;
            _enroll_fee = 0;
            _students.Clear();
            _school_level = _school_info.Level;
            _school_repute = _school_info.Repute;
        }

        public void StopEnroll()
        {
            EnrollData ed;
            /* rebuilt _enroll_datas */
            if (_enroll_datas.ContainsKey(2))
            {
                ed = _enroll_datas[2];
                ed.Spend = _enroll_cost;
                ed.Level = _school_level;
                ed.Charge = _enroll_charge;
                ed.Repute = _school_repute;
                _enroll_datas[3] = ed;
                _enroll_datas.Remove(2);
            }
            if (_enroll_datas.ContainsKey(1))
            {
                ed = _enroll_datas[1];
                ed.Spend = _enroll_cost;
                ed.Level = _school_level;
                ed.Charge = _enroll_charge;
                ed.Repute = _school_repute;
                _enroll_datas[2] = ed;
                _enroll_datas.Remove(1);
            }
            ed = new EnrollData();
            ed.Spend = _enroll_cost;
            ed.RatioF = _enroll_ratio;
            ed.Level = _school_level;
            ed.Charge = _enroll_charge;
            ed.Repute = _school_repute;
            _enroll_datas[1] = ed;
            // Cost, charge, school level and repute stay as they were. Only the plan, ratio, flag,
            // state, counters and new-student table return to idle values.
            _plan_count = 0;
            _enroll_ratio = 0.0f;
            _enroll_flag = false;
            _enroll_state = -1;
            _enroll_count = 0;
            _enroll_times = 0;
            _enroll_fee = 0;
            _students.Clear();
        }

        public EnrollData GradeEnroll(int grade)
        {
            if (!_enroll_datas.ContainsKey(grade))
                return null;
            return _enroll_datas[grade];
        }

        public int GradePlan(int grade)
        {
            EnrollData ed = GradeEnroll(grade);
            if (ed == null)
                return 0;
            int min = ConfManager.Instance.SchoolParams["EnrollMin"];
            // The configured count is scaled by the rounded ratio percent in integer math and then
            // raised to EnrollMin. For example, a count of 90 at ratio 50 gives 45, and with
            // EnrollMin 60 the result becomes 60.
            int target = ConfManager.Instance.CalcEnrollCount(ed.Level, ed.Charge, ed.Spend, ed.Repute) * ed.Ratio / 100;
            if (target < min)
                target = min;
            return target;
        }

        public int GradeTarget(int grade, bool use_current_repute)
        {
            if (!_enroll_datas.ContainsKey(grade))
                return 0;
            // Free seats are the hardware capacity minus the plan count of the current round.
            int capacity = _school_info.HardwareInfo.StudentCapacity() - _plan_count;
            int base_count = 0;
            // When use_current_repute is set, the live school repute is used instead of the
            // snapshot taken at StartEnroll.
            if (use_current_repute)
                base_count = ConfManager.Instance.CalcEnrollCount(_school_level, _enroll_charge, _enroll_cost, _school_info.Repute);
            else
                base_count = ConfManager.Instance.CalcEnrollCount(_school_level, _enroll_charge, _enroll_cost, _school_repute);
            int totalcount = 0;
            int selcount = 0;
            int count;
            float ratio_sum = 0.0f;
            float sel_ratio = 0.0f;
            int min = ConfManager.Instance.SchoolParams["EnrollMin"];
            // Each archived slot gets base_count scaled by its ratio, raised to EnrollMin if
            // lower. Slots that were raised add to the total but not to ratio_sum, and a selected
            // raised slot keeps sel_ratio 0, so it takes no cut.
            foreach(KeyValuePair<int, EnrollData> kv in _enroll_datas)
            {
                // RatioF is a percent, so it is divided by 100 as in GradePlan.
                count = (int)(base_count * kv.Value.RatioF / 100f);
                if (count < min)
                {
                    count = min;
                    if (grade == kv.Key)
                    {
                        sel_ratio = 0.0f;
                        selcount = count;
                    }
                }
                else
                {
                    if (grade == kv.Key)
                    {
                        sel_ratio = kv.Value.RatioF;
                        selcount = count;
                    }
                    ratio_sum += kv.Value.RatioF; 
                }
                totalcount += count;
            }
            /* check capacity */
            if (capacity < totalcount && ratio_sum > 0)
                return selcount - (int)((totalcount - capacity) * sel_ratio / ratio_sum);
            return selcount;
        }

        /* Handle interface */
        protected override void DayHandle()
        {
            // Each call lowers both countdowns by one. Values at 0 or below are left alone, so 0
            // holds as the ready value.
            if (_enroll_state > 0)
                --_enroll_state;
            if (_transfer_state > 0)
                --_transfer_state;
        }

        /* Interface */
        /* Base interface */
        private void Reset()
        {
            _plan_count = 0;
            _enroll_ratio = 0.0f;
            _enroll_cost = 0;
            _school_level = 1;
            _school_repute = 0; 
            _enroll_charge = 0;
            _enroll_flag = false;
            _enroll_state = -1;
            _enroll_count = 0;
            _enroll_times = 0;
            _enroll_fee = 0;
            _transfer_state = 0;
            _students.Clear();
            _enroll_datas.Clear();
        }

        public override void Init()
        {
            Reset();
        }

        /* Inherit interface */
        public override void Init(Hashtable table)
        {
            Reset();
            if (table == null)
                return;
            _plan_count = (!table.ContainsKey("pcount")) ? _enroll_charge : int.Parse(table["pcount"].ToString());
            _enroll_ratio = (!table.ContainsKey("ratio")) ? _enroll_charge : float.Parse(table["ratio"].ToString());
            _enroll_charge = (!table.ContainsKey("charge")) ? _enroll_charge : int.Parse(table["charge"].ToString());
            _enroll_cost = (!table.ContainsKey("cost")) ? _enroll_cost : int.Parse(table["cost"].ToString());
            _enroll_flag = (!table.ContainsKey("flag")) ? _enroll_flag : bool.Parse(table["flag"].ToString());
            _enroll_state = (!table.ContainsKey("state")) ? _enroll_state : int.Parse(table["state"].ToString());
            _enroll_count = (!table.ContainsKey("count")) ? _enroll_count : int.Parse(table["count"].ToString());
            _enroll_times = (!table.ContainsKey("times")) ? _enroll_times : int.Parse(table["times"].ToString());
            _enroll_fee = (!table.ContainsKey("fee")) ? _enroll_fee : int.Parse(table["fee"].ToString());
            _transfer_state = (!table.ContainsKey("transfer")) ? _transfer_state : int.Parse(table["transfer"].ToString());
            // Missing snapshot keys fall back to the school's current level and repute rather than
            // the reset defaults.
            _school_level = (!table.ContainsKey("slevel")) ? _school_info.Level : int.Parse(table["slevel"].ToString());
            _school_repute = (!table.ContainsKey("srepute")) ? _school_info.Repute : int.Parse(table["srepute"].ToString());
            // _students was emptied by Reset above before the saved counts are decoded into it.
            if (table.ContainsKey("student"))
                HashCodeTool.Decode(table["student"] as Hashtable, _students);
            if (table.ContainsKey("datas"))
            {
                EnrollData ed;
                // Each archived slot is rebuilt through EnrollData.Init and stored under its key,
                // parsed back from the string form Pack writes.
                foreach(DictionaryEntry de in table["datas"] as Hashtable)
                {
                    ed = new EnrollData();
                    ed.Init(de.Value as Hashtable);
                    _enroll_datas[int.Parse(de.Key.ToString())] = ed;
                }
            }
        }

        public override Hashtable Pack()
        {
            Hashtable table = new Hashtable();
            table["pcount"] = _plan_count;
            table["ratio"] = _enroll_ratio;
            table["charge"] = _enroll_charge;
            table["cost"] = _enroll_cost;
            table["flag"] = _enroll_flag;
            table["state"] = _enroll_state;
            table["count"] = _enroll_count;
            table["times"] = _enroll_times;
            table["fee"] = _enroll_fee;
            table["transfer"] = _transfer_state;
            table["slevel"] = _school_level;
            table["srepute"] = _school_repute;
            table["student"] = HashCodeTool.Encode(_students);
            // Slot keys become strings and each EnrollData is packed as a nested table, matching
            // the layout Init reads under "datas".
            Hashtable tmp_table = new Hashtable();
            foreach(KeyValuePair<int, EnrollData> kv in _enroll_datas)
                tmp_table[kv.Key.ToString()] = kv.Value.Pack();
            table["datas"] = tmp_table;
            return table;
        }
    }
}
