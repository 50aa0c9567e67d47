/*
 * Tracks one piece of school hardware: its configured kind and level, the year it was built or
 * last renewed, and a state with a day countdown. RefreshDay is the daily tick; it marks working
 * hardware as aging once its configured lifetime has passed and ends build, upgrade or renew work
 * when the countdown reaches zero. CanUpgrade checks the configuration for a next level, and Pack
 * and Init(table) save and restore the six fields.
 */
using System.Collections;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    public class HardwareData : CommonInfo
    {
        private int _ident;             // 物品唯一标识
        private int _kind;              // 类型
        private int _level;             // 等级
        /// <summary>
        /// Days left on the current build, upgrade or renew work; 0 means nothing is counting down.
        /// </summary>
        private int _days;              // 建造时间,升级时间,维修时间
        /// <summary>
        /// The aging clock in RefreshDay counts years from this value.
        /// </summary>
        private int _year;              // 建造年份
        private HardwareState _state;

        public HardwareData(SchoolInfo school) : base(school)
        {
            _year = 0;
            _days = 0;
            _kind = 0;
            _level = 0;
            _ident = 0;
            _state = HardwareState.Normal;
        }

        /// <summary>
        /// Creates working hardware in Normal state, stamped with the current year.
        /// </summary>
        public HardwareData(SchoolInfo school, int ident, int kind, int level) : base(school)
        {
            _days = 0;
            _kind = kind;
            _level = level;
            _ident = ident;
            _state = HardwareState.Normal;
            _year = school.TimeManager.CurrentYear;
        }
        
        /// <summary>
        /// For hardware created with work already under way, such as Build with days left; the year
        /// is still stamped as the current one.
        /// </summary>
        public HardwareData(SchoolInfo school, int ident, int kind, int level, HardwareState state, int days) : base(school)
        {
            _days = days;
            _kind = kind;
            _ident = ident;
            _level = level;
            _state = state;
            _year = school.TimeManager.CurrentYear;
        }

        public int Ident
        {
            get { return _ident; }
        }

        public int Kind
        {
            get { return _kind; }
        }

        public int Level
        {
            get { return _level; }
        }

        public int Days
        {
            get { return _days; }
            set { _days = value; }
        }

        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        public HardwareState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Returns true when the hardware turned Aging or its countdown advanced, and false when
        /// nothing changed.
        /// </summary>
        public bool RefreshDay()
        {
            if (_state == HardwareState.Normal)
            {
                HardwareLevel conf = ConfManager.Instance.HardwareKinds[_kind].HardwareLevels[_level];
                // Aging starts once the years elapsed reach keep_year: hardware built in year 3
                // with keep_year 5 turns Aging in year 8. That case returns at once, so no
                // countdown runs on that day.
                if (conf.keep_year <= _school_info.TimeManager.CurrentYear - _year)
                {
                    _state = HardwareState.Aging;
                    return true;
                }
            }
            
            if (_days <= 0)
            {
                return false;
            }

            _days--;
            
            // When the countdown ends, only Build, Upgrade and Renew return to Normal. Other
            // states, such as Aging, stay as they are.
            if (_days == 0)
            {
                // 天数到了，状态复原
                switch (_state)
                {
                    case HardwareState.Build:
                        _state = HardwareState.Normal;
                        break;
                    case HardwareState.Upgrade:
                        _state = HardwareState.Normal;
                        // 建造成功，升级
                        _level++;
                        break;
                    // Renew restarts the aging clock by stamping the current year.
                    case HardwareState.Renew:
                        _state = HardwareState.Normal;
                        // 重置状态
                        _year = _school_info.TimeManager.CurrentYear;
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only if the kind is configured and has a row for level + 1.
        /// </summary>
        public bool CanUpgrade()
        {
            if (!ConfManager.Instance.HardwareKinds.ContainsKey(_kind))
            {
                return false;
            }

            if (!ConfManager.Instance.HardwareKinds[_kind].HardwareLevels.ContainsKey(_level + 1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Left empty; the constructors set every field.
        /// </summary>
        public override void Init()
        {
        }

        public override void Init(Hashtable table)
        {
            if (table == null)
            {
                return;
            }
            _days = table.ContainsKey("days") ? int.Parse(table["days"].ToString()) : _days;
            _kind = table.ContainsKey("kind") ? int.Parse(table["kind"].ToString()) : _kind;
            _ident = table.ContainsKey("ident") ? int.Parse(table["ident"].ToString()) : _ident;
            _level = table.ContainsKey("level") ? int.Parse(table["level"].ToString()) : _level;
            _state = table.ContainsKey("state") ? (HardwareState)int.Parse(table["state"].ToString()) : _state;
            // A missing year falls back to the current year rather than keeping the previous
            // value.
            _year = table.ContainsKey("year") ? int.Parse(table["year"].ToString()) : _school_info.TimeManager.CurrentYear;
        }

        /// <summary>
        /// State is stored as an int, which Init(table) casts back.
        /// </summary>
        public override Hashtable Pack()
        {
            return new Hashtable
            {
                ["days"] = _days,
                ["year"] = _year,
                ["kind"] = _kind,
                ["ident"] = _ident,
                ["level"] = _level,
                ["state"] = (int) _state,
            };
        }
    }
}
