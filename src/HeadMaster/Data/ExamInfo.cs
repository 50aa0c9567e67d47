/*
 * Defines three exam records that are saved and loaded through Hashtables. ScoreData holds an id,
 * a year, a rank list and a score map. HTestData holds a year's results with a first flag, a state
 * and score, admission and university maps, and builds a school-year label. CTestData totals
 * counts per award id. Every Init(Hashtable) resets first and then reads only the keys present, so
 * it loads what Pack wrote and leaves defaults for anything missing. The Set methods clear the
 * collections in place, so one record can be reused for another exam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using HeadMaster.Base;

namespace HeadMaster.Data
{
    public class ScoreData : BasicInfo
    {
        private int _id;
        private int _year;
        /// <summary>
        /// The 10 is only an initial capacity; the list grows past it.
        /// </summary>
        private List<int> _score_rank;
        private Dictionary<int, int> _score_dict;

        public ScoreData()
        {
            _id = -1;
            _year = -1;
            _score_rank = new List<int>(10);
            _score_dict = new Dictionary<int, int>();
        }

        /// <summary>
        /// The parameterless constructor leaves id and year at -1, while this one fills them in.
        /// </summary>
        public ScoreData(int id, int year)
        {
            _id = id;
            _year = year;
            _score_rank = new List<int>(10);
            _score_dict = new Dictionary<int, int>();
        }

        /* property */
        public int ID
        {
            get
            {
                return _id;
            }
        }

        public int Year
        {
            get
            {
                return _year;
            }
        }

        /// <summary>
        /// Both collection properties return the stored instances, so callers fill them in place,
        /// and Set and Init clear those same objects.
        /// </summary>
        public List<int> ScoreRank
        {
            get
            {
                return _score_rank;
            }
        }

        public Dictionary<int, int> ScoreDict
        {
            get
            {
                return _score_dict;
            }
        }

        /* function */
        public void Set(int id, int year)
        {
            // Points the record at another id and year and empties both collections, so it can be
            // reused without allocating new ones.
            _id = id;
            _year = year;
            _score_dict.Clear();
            _score_rank.Clear();
        }

        /* Interface */
        /* Base interface */
        private void Reset()
        {
            _id = -1;
            _year = -1;
            _score_rank.Clear();
            _score_dict.Clear();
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
            // Keys absent from the table keep the values Reset just set: -1 for id and year and
            // empty collections.
            _year = (!table.ContainsKey("year")) ? _year : int.Parse(table["year"].ToString());
            _id = (!table.ContainsKey("id")) ? _id : int.Parse(table["id"].ToString());
            // The rank list is read from an ArrayList and the score map from a nested Hashtable.
            if (table.ContainsKey("scorerank"))
                HashCodeTool.Decode(table["scorerank"] as ArrayList, _score_rank);
            if (table.ContainsKey("scoredict"))
                HashCodeTool.Decode(table["scoredict"] as Hashtable, _score_dict);
        }

        public override Hashtable Pack()
        {
            // Uses the same four keys that Init reads.
            return new Hashtable
            {
                {"id", _id}, {"year", _year},
                {"scorerank", HashCodeTool.Encode(_score_rank)},
                {"scoredict", HashCodeTool.Encode(_score_dict)}
            };
        }
    }

    public class HTestData : BasicInfo
    {
        private int _year;
        /// <summary>
        /// _first and _state are set by callers through their properties, while the year changes
        /// only through Set, Reset and Init.
        /// </summary>
        private bool _first;
        private HTestState _state;
        private List<int> _score_rank;
        private Dictionary<int, int> _score_dict;
        private Dictionary<int, int> _admit_dict;
        private Dictionary<int, int> _univ_dict;

        public HTestData()
        {
            _year = -1;
            _first = false;
            _state = HTestState.None;
            _score_rank = new List<int>(10);
            _score_dict = new Dictionary<int, int>();
            _admit_dict = new Dictionary<int, int>();
            _univ_dict = new Dictionary<int, int>();
        }

        /* property */
        public int Year
        {
            get
            {
                return _year;
            }
        }

        public bool First
        {
            get
            {
                return _first;
            }
            set
            {
                _first = value;
            }
        }

        public HTestState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        public List<int> ScoreRank
        {
            get
            {
                return _score_rank;
            }
        }

        public Dictionary<int, int> ScoreDict
        {
            get
            {
                return _score_dict;
            }
        }

        public Dictionary<int, int> AdmitDict
        {
            get
            {
                return _admit_dict;
            }
        } 

        public Dictionary<int, int> UnivDict
        {
            get
            {
                return _univ_dict;
            }
        }

        /* function */
        public void Set(int year)
        {
            // Starts a fresh record for a year by clearing all four collections. First and State
            // are left as they were, whereas Reset also clears them.
            _year = year;
            _score_dict.Clear();
            _score_rank.Clear();
            _admit_dict.Clear();
            _univ_dict.Clear();
        }

        /// <summary>
        /// Builds a label from the school year the June exam ends. For example, a year of 2020 gives
        /// "2019-2020学年高考成绩".
        /// </summary>
        public string GetName()
        {
            StringBuilder sb = new StringBuilder(); 
            sb.Append(_year - 1);
            sb.Append("-");
            sb.Append(_year);
            sb.Append("学年");
            sb.Append("高考成绩");
            return sb.ToString();
        }

        /* Interface */
        /* Base interface */
        private void Reset()
        {
            _year = -1;
            _first = false;
            _state = HTestState.None;
            _score_rank.Clear();
            _score_dict.Clear();
            _admit_dict.Clear();
            _univ_dict.Clear();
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
            _year = (!table.ContainsKey("year")) ? _year : int.Parse(table["year"].ToString());
            _first = (!table.ContainsKey("first")) ? _first : bool.Parse(table["first"].ToString());
            // The state is saved as its integer value in Pack and cast back here, so renumbering
            // HTestState members would change how old saves load.
            _state = (!table.ContainsKey("state")) ? _state : (HTestState)int.Parse(table["state"].ToString());
            if (table.ContainsKey("scorerank"))
                HashCodeTool.Decode(table["scorerank"] as ArrayList, _score_rank);
            if (table.ContainsKey("scoredict"))
                HashCodeTool.Decode(table["scoredict"] as Hashtable, _score_dict);
            if (table.ContainsKey("admitdict"))
                HashCodeTool.Decode(table["admitdict"] as Hashtable, _admit_dict);
            if (table.ContainsKey("univdict"))
                HashCodeTool.Decode(table["univdict"] as Hashtable, _univ_dict);
        }

        public override Hashtable Pack()
        {
            return new Hashtable
            {
                {"year", _year}, {"first", _first}, {"state", (int)_state},
                {"scorerank", HashCodeTool.Encode(_score_rank)},
                {"scoredict", HashCodeTool.Encode(_score_dict)},
                {"admitdict", HashCodeTool.Encode(_admit_dict)},
                {"univdict", HashCodeTool.Encode(_univ_dict)}
            };
        }
    }

    public class CTestData : BasicInfo
    {
        private Dictionary<int, int> _award_dict; 

        public CTestData()
        {
            _award_dict = new Dictionary<int, int>();
        }

        /* function */
        public void AddCount(int award_id, int count)
        {
            // Adds to an existing award's total or starts it at count. A negative count lowers the
            // total, and nothing keeps it at or above 0.
            if (_award_dict.ContainsKey(award_id))
                _award_dict[award_id] += count;
            else
                _award_dict[award_id] = count;
        }

        public int GetCount(int award_id)
        {
            // An award that was never added reads as 0 instead of throwing.
            if (_award_dict.ContainsKey(award_id))
                return _award_dict[award_id];
            return 0;
        }

        /* Interface */
        /* Base interface */
        private void Reset()
        {
            _award_dict.Clear();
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
            // Without an "awarddict" key the record stays empty after Reset.
            if (table.ContainsKey("awarddict"))
                HashCodeTool.Decode(table["awarddict"] as Hashtable, _award_dict);
        }

        public override Hashtable Pack()
        {
            return new Hashtable
            {
                {"awarddict", HashCodeTool.Encode(_award_dict)}
            };
        }
    }
}
