/*
 * Keeps one group of teachers who share a level and a subject: a head count and a list of birth
 * years kept in ascending order, so index 0 is the oldest and the last entry the youngest. Append
 * inserts in order, and the age queries, the removals and Retire all rely on that order.
 * Init(Hashtable) and Pack move the state through hashtables, with the birth list passed through
 * HashCodeTool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HeadMaster.Conf;
using HeadMaster.Base;

namespace HeadMaster.Data
{
    /// <summary>
    /// 教师信息
    /// </summary>
    public class TeacherData : CommonInfo
    {
        // 人数
        private int _count;
        // 水平
        private int _level;
        // 专业
        private int _subject;
        // 出生日期
        private List<int> _births;

        public TeacherData(SchoolInfo school) : base(school)
        {
            _level = 0;
            _count = 0;
            _subject = 0;
            _births = new List<int>();
        }

        public TeacherData(SchoolInfo school, int level, int subject) : base(school)
        {
            _level = level;
            _count = 0;
            _subject = subject;
            _births = new List<int>();
        }

        /// <summary>
        /// 人数属性
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }

        /// <summary>
        /// 水平属性
        /// </summary>
        public int Level
        {
            get
            {
                return _level;
            }
        }

        /// <summary>
        /// 专业属性
        /// </summary>
        public int Subject
        {
            get
            {
                return _subject;
            }
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        public void Append(int birth)
        {
            // Inserts before the first birth not earlier than the new one, which keeps the list
            // ascending; e.g. [10, 30] plus 20 becomes [10, 20, 30]. If no such entry exists, i
            // ends equal to Count and the birth is appended.
            int i = 0;
            for (; i < _births.Count; i++)
            {
                if (birth <= _births[i])
                {
                    _births.Insert(i, birth);
                    break;
                }
            }
            if (_births.Count == i)
            {
                _births.Add(birth);
            }
            _count++;
        }

        /// <summary>
        /// 获取教师年龄（最年轻的）
        /// </summary>
        public int GetAgeY()
        {
            if (_births.Count > 0)
            {
                // The last entry is the latest birth and gives the smallest age; -1 means there
                // are no births.
                return _school_info.TimeManager.CurrentYear - _births[_births.Count - 1];
            }
            return -1;
        }

        /// <summary>
        /// 获取教师年龄（最年老的）
        /// </summary>
        public int GetAgeO()
        {
            if (_births.Count > 0)
            {
                // Index 0 is the earliest birth and gives the largest age; -1 means there are no
                // births.
                return _school_info.TimeManager.CurrentYear - _births[0];
            }
            return -1;
        }

        /// <summary>
        /// 删除一名最年轻的教师
        /// </summary>
        public int RemoveY()
        {
            _count--;
            if (_births.Count > 0)
            {
                // Returns the removed birth year, or -100 when the list is empty.
                int birth = _births[_births.Count - 1];

                _births.RemoveAt(_births.Count - 1);
                return birth;
            }
            return -100;
        }

        /// <summary>
        /// 删除一名最年老的教师
        /// </summary>
        public int RemoveO()
        {
            _count--;
            if (_births.Count > 0)
            {
                int birth = _births[0];

                _births.RemoveAt(0);
                return birth;
            }
            return -100;
        }

        /// <summary>
        /// 退休（统计退休人数），later为1时统计明年的退休人数
        /// </summary>
        public int GetRetire(int later = 0)
        {
            int count = 0;
            // later shifts the year being checked, so 1 counts who will have reached retire_age a
            // year from now. Example: with a year of 60 and retire_age 60, each birth of 0 or
            // earlier is counted.
            int current = _school_info.TimeManager.CurrentYear + later;
            TeacherLevel level = ConfManager.Instance.TeacherLevels[_level];

            foreach (int birth in _births)
            {
                if (current - birth >= level.retire_age)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 退休
        /// </summary>
        public void Retire()
        {
            // Because births are ascending, everyone who has reached retire_age forms a prefix of
            // the list, so removing the first count entries removes exactly those teachers.
            int count = GetRetire();

            if (count > 0)
            {
                _count -= count;
                _births.RemoveRange(0, count);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// 初始化，传入hashtable
        /// </summary>
        public override void Init(Hashtable table)
        {
            if (table == null)
            {
                return;
            }
            // Each field keeps its current value when its key is absent, and values are parsed
            // through ToString.
            _level = table.ContainsKey("level") ? int.Parse(table["level"].ToString()) : _level;
            _count = table.ContainsKey("count") ? int.Parse(table["count"].ToString()) : _count;
            _subject = table.ContainsKey("subject") ? int.Parse(table["subject"].ToString()) : _subject;
            // 解码
            if (table.ContainsKey("births"))
            {
                HashCodeTool.Decode(table["births"] as ArrayList, _births);
            }
            // 兼容历史存档
            else
            {
                // Without a births entry, _count birth years are all set to CurrentYear minus the
                // level's max_age, so each of these teachers starts at max_age.
                int year = _school_info.TimeManager.CurrentYear - ConfManager.Instance.TeacherLevels[_level].max_age;

                for (int i = 0; i < _count; i++)
                {
                    _births.Add(year);
                }
            }
        }

        /// <summary>
        /// 封包成hashtable
        /// </summary>
        public override Hashtable Pack()
        {
            // births is encoded with HashCodeTool.Encode and read back with Decode in
            // Init(Hashtable).
            return new Hashtable()
            {
                { "level", _level },
                { "count", _count },
                { "subject", _subject },
                { "births", HashCodeTool.Encode(_births) }
            };
        }
    }
}
