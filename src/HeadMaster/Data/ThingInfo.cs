/*
 * Holds per-id records of timed things. Each ThingData carries a keep_day countdown, a result_day
 * countdown and a Hashtable of free-form args. ThingInfo keeps the records in a dictionary by id,
 * creates one on the first GetThing call, and saves or restores the whole set as a list under
 * "thing" through Pack and Init(Hashtable). RefreshDay advances one record by a step, counting
 * result_day down and reporting when it reaches 0, and counting keep_day down and clearing args
 * once it is 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    /// <summary>
    /// 通用数据类
    /// </summary>
    public class ThingData : BasicInfo
    {
        /// <summary>
        /// Set only by a constructor or by Init(Hashtable).
        /// </summary>
        private int _id;
        private int _keep_day;
        private int _result_day;
        private Hashtable _args;

        public ThingData()
        {
            _id = 0;
            _keep_day = 0;
            _result_day = 0;
            _args = new Hashtable();
        }

        public ThingData(int id)
        {
            _id = id;
            _keep_day = 0;
            _result_day = 0;
            _args = new Hashtable();
        }

        public int ID
        {
            get
            {
                return _id;
            }
        }

        public int KeepDay
        {
            get
            {
                return _keep_day;
            }
            set
            {
                _keep_day = value;
            }
        }

        public int ResultDay
        {
            get
            {
                return _result_day;
            }
            set
            {
                _result_day = value;
            }
        }

        public Hashtable Args
        {
            get
            {
                return _args;
            }
            set
            {
                _args = value;
            }
        }

        public bool RefreshDay()
        {
            // When result_day reaches 0 the method returns true at once, so keep_day is not
            // decremented on that call: result_day 1 and keep_day 3 give true with keep_day still
            // 3.
            if (_result_day > 0)
            {
                _result_day--;
                if (_result_day == 0)
                {
                    return true;
                }
            }
            if (_keep_day > 0)
            {
                _keep_day--;
            }
            // Args are cleared on every call while keep_day is 0, not only on the call where it
            // reaches 0: keep_day 1 becomes 0 with args emptied, and the call returns false.
            if (_keep_day == 0)
            {
                _args.Clear();
            }
            return false;
        }

        public void Reset()
        {
            _keep_day = 0;
            _result_day = 0;
            _args.Clear();
        }

        public override void Init()
        {
            Reset();
        }

        public override void Init(Hashtable table)
        {
            Reset();
            if (table == null)
            {
                return;
            }
            // Missing keys leave the values that were just reset, except id, which keeps whatever
            // the record had before.
            _id = !table.ContainsKey("id") ? _id : int.Parse(table["id"].ToString());
            _keep_day = !table.ContainsKey("keep_day") ? _keep_day : int.Parse(table["keep_day"].ToString());
            _result_day = !table.ContainsKey("result_day") ? _result_day : int.Parse(table["result_day"].ToString());
            if (table.ContainsKey("args"))
            {
                // The loaded table replaces _args by reference; a value that is not a Hashtable
                // makes the as-cast yield null.
                _args = table["args"] as Hashtable;
            }
        }

        public override Hashtable Pack()
        {
            // Args go into the packed table as the same object, not a copy.
            return new Hashtable()
            {
                { "id", _id },
                { "keep_day", _keep_day },
                { "result_day", _result_day },
                { "args", _args },
            };
        }
    }

    public class ThingInfo : CommonInfo
    {
        private Dictionary<int, ThingData> _thing_dict;

        public ThingInfo(SchoolInfo school)
            : base(school)
        {
            _thing_dict = new Dictionary<int, ThingData>();
        }

        public ThingData GetThing(int id)
        {
            // Never returns null: an unknown id gets a fresh zeroed record, which is stored and
            // later packed.
            if (!_thing_dict.ContainsKey(id))
            {
                _thing_dict[id] = new ThingData(id);
            }
            return _thing_dict[id];
        }

        protected override void DayHandle()
        {

        }

        private void Reset()
        {
            _thing_dict.Clear();
        }

        public override void Init()
        {
            Reset();
        }

        public override void Init(System.Collections.Hashtable table)
        {
            Reset();
            if (table == null)
            {
                return;
            }
            if (table.ContainsKey("thing"))
            {
                ThingData data;
                foreach (object item in table["thing"] as ArrayList)
                {
                    data = new ThingData();
                    data.Init(item as Hashtable);
                    // Records are keyed by their saved id, so when an id repeats, the last one
                    // wins.
                    _thing_dict[data.ID] = data;
                }
            }
        }

        public override Hashtable Pack()
        {
            ArrayList things = new ArrayList();
            Hashtable table = new Hashtable();
            foreach (ThingData data in _thing_dict.Values)
            {
                things.Add(data.Pack());
            }
            table["thing"] = things;
            return table;
        }
    }
}
