/*
 * Tracks a school's teachers as TeacherData groups, one per (level, subject) pair, each holding a
 * count and birth years. Each group is held three ways at once: in _teacher_list for iteration and
 * saving, in _level_dict[level][subject] and in _subject_dict[subject][level]; AppendTeacher, Init
 * and Init(Hashtable) all write all three. Hiring, removing, upgrading and retiring raise
 * OnCountChange with the new total and make the school recalculate prestige. Other methods derive
 * staff capacity, wages, score, prestige and teaching effects from ConfManager tables, and
 * CalcTeachGrow advances a per-subject growth value in _grow_dict.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    public class TeacherInfo : CommonInfo
    {
        private List<TeacherData> _teacher_list;
        /// <summary>
        /// Teaching growth per subject, keyed by EffectType value modulo 100; Reset seeds each key
        /// in the TeachTime range with 0.
        /// </summary>
        private Dictionary<int, float> _grow_dict;

        /// <summary>
        /// Both indexes share the same TeacherData objects, so a count change made through one is
        /// seen through the other.
        /// </summary>
        private Dictionary<int, Dictionary<int, TeacherData>> _level_dict;
        private Dictionary<int, Dictionary<int, TeacherData>> _subject_dict;
        
        public event ChangeEvent OnCountChange;
        public event PromptEvent OnTeacherPrompt;

        public TeacherInfo(SchoolInfo school) : base(school)
        {
            _teacher_list = new List<TeacherData>();
            _grow_dict = new Dictionary<int, float>();

            _level_dict = new Dictionary<int, Dictionary<int, TeacherData>>();
            _subject_dict = new Dictionary<int, Dictionary<int, TeacherData>>();
        }

        public int TotalCount
        {
            get
            {
                int count = 0;
                foreach (TeacherData data in _teacher_list)
                {
                    count += data.Count;
                }
                return count;
            }
        }

        public float GetTeachGrow(int subject)
        {
            // Throws KeyNotFoundException for a subject that Reset did not seed and no loaded data
            // supplied; UpdTeachGrow has the same requirement.
            return _grow_dict[subject];
        }

        public void SetTeachGrow(int subject, float value)
        {
            _grow_dict[subject] = value;
        }

        public void UpdTeachGrow(int subject, float value)
        {
            _grow_dict[subject] += value;
        }

        public int GetTeacherAgeY(int level, int subject)
        {
            // Returns -1 when the pair has no group or the group is empty; otherwise returns the
            // group's GetAgeY result.
            if (!_level_dict.ContainsKey(level))
            {
                return -1;
            }
            if (!_level_dict[level].ContainsKey(subject))
            {
                return -1;
            }
            if (_level_dict[level][subject].Count <= 0)
            {
                return -1;
            }
            return _level_dict[level][subject].GetAgeY();
        }

        public int GetTeacherAgeO(int level, int subject)
        {
            // Uses the same -1 rules as GetTeacherAgeY but returns GetAgeO.
            if (!_level_dict.ContainsKey(level))
            {
                return -1;
            }
            if (!_level_dict[level].ContainsKey(subject))
            {
                return -1;
            }
            if (_level_dict[level][subject].Count <= 0)
            {
                return -1;
            }
            return _level_dict[level][subject].GetAgeO();
        }

        // Append new Teacher
        public bool AppendTeacher(int level, int subject, int birth)
        {
            // The outer dictionaries are created on demand. A new group is made only when the
            // level index lacks the subject, and it is then added to both indexes and the list
            // together.
            if (!_level_dict.ContainsKey(level))
            {
                _level_dict[level] = new Dictionary<int, TeacherData>();
            }
            if (!_subject_dict.ContainsKey(subject))
            {
                _subject_dict[subject] = new Dictionary<int, TeacherData>();
            }
            if (!_level_dict[level].ContainsKey(subject))
            {
                TeacherData data = new TeacherData(_school_info, level, subject);
                data.Append(birth);
                _teacher_list.Add(data);
                _level_dict[level][subject] = data;
                _subject_dict[subject][level] = data;
            }
            else
            {
                _level_dict[level][subject].Append(birth);
            }

            // Always returns true; the event carries the total across all groups after the hire.
            DoChangeEvent(OnCountChange, TotalCount);
            // Auto calc Prestige
            _school_info.CalcPrestige();
            return true;
        }

        // Remove Old Teacher
        public bool RemoveTeacher(int level, int subject)
        {
            if (!_level_dict.ContainsKey(level))
            {
                return false;
            }
            if (!_level_dict[level].ContainsKey(subject))
            {
                return false;
            }
            if (_level_dict[level][subject].Count <= 0)
            {
                return false;
            }
            // Removes one teacher through the group's RemoveO. The group object stays in the
            // indexes even when its count falls to 0.
            _level_dict[level][subject].RemoveO();
            DoChangeEvent(OnCountChange, TotalCount);
            // Auto calc Prestige
            _school_info.CalcPrestige();
            return true;
        }

        // Teacher Upgrade
        public bool UpgradeTeacher(int level, int next_level, int subject)
        {
            if (!_level_dict.ContainsKey(level))
            {
                return false;
            }
            if (!_level_dict[level].ContainsKey(subject))
            {
                return false;
            }
            if (_level_dict[level][subject].Count <= 0)
            {
                return false;
            }
            // RemoveY returns the birth year of the teacher it takes out, and AppendTeacher
            // re-adds that teacher at next_level in the same subject, so the total stays the same.
            // The count event and prestige recalculation come from AppendTeacher.
            int birth = _level_dict[level][subject].RemoveY();
            return AppendTeacher(next_level, subject, birth);
        }

        // Check Teacher Count
        public bool CheckTeacher(int subject)
        {
            int count = 0;
            TeachSubject conf = ConfManager.Instance.TeachSubjects[subject];
            foreach (TeacherLevel level_conf in ConfManager.Instance.TeacherLevels.Values)
            {
                // Capacity formula shared with SubjectTeachCount and MonthHandle: a level with
                // stu_count 30, a subject with stu_ratio 2 and 3 teachers adds 30*2*3 = 180.
                count += level_conf.stu_count * conf.stu_ratio * SubjectLevelCount(conf.id, level_conf.level);
            }
            int expect_count = _school_info.CourseInfo.CourseExpect(conf.id);
            // A negative expectation means there is no requirement, so the check passes; otherwise
            // capacity below the course expectation fails.
            if (expect_count >= 0 && count < expect_count)
            {
                return false;
            }
            return true;
        }

        // Calc Total Wage
        public int TotalWage()
        {
            int wage = 0;
            foreach (TeacherData data in _teacher_list)
            {
                // Each group's level must exist in TeacherLevels, or this lookup throws.
                wage += ConfManager.Instance.TeacherLevels[data.Level].wage * data.Count;
            }
            return wage;
        }

        // Calc Total Score
        public int CalcScore()
        {
            int score = 0;
            foreach (KeyValuePair<int, TeacherLevel> pair in ConfManager.Instance.TeacherLevels)
            {
                // LevelCount adds an empty entry for each configured level not yet seen, so this
                // method has that side effect.
                score += LevelCount(pair.Key) * pair.Value.score;
            }
            return score;
        }

        // Calc Total Prestige
        public int CalcPrestige()
        {
            int prestige = 0;
            PrestigeRadio conf = ConfManager.Instance.PrestigeRadio2s[(int)PrestigeType.Teacher];
            foreach (KeyValuePair<int, TeacherLevel> pair in ConfManager.Instance.TeacherLevels)
            {
                prestige += LevelCount(pair.Key) * pair.Value.prestige;
            }
            // Capped at the max of the Teacher entry in PrestigeRadio2s.
            if (prestige > conf.max)
            {
                prestige = conf.max;
            }
            return prestige;
        }

        // Calc Teach Grow Value
        public void CalcTeachGrow()
        {
            int subject = 0;
            // Global time factor, read with grade -1.
            float time = _school_info.GetEffect(-1, (int)EffectType.TeachTime_Global);
            // Steps through every integer value from TeachTime1 to TeachTime_Project; the subject
            // id is the value modulo 100, matching the keys that Reset seeds.
            for (EffectType effect = EffectType.TeachTime1; effect <= EffectType.TeachTime_Project; effect++)
            {
                float count = 0;
                subject = (int)effect % 100;
                foreach (int grade in ConfManager.Instance.StudentGrades.Keys)
                {
                    count += _school_info.GetEffect(grade, (int)effect);
                }
                // Adds time * stu_ratio * summed effect / 70; time 1.5, ratio 2 and effects
                // summing to 70 add 3.
                _grow_dict[subject] += time * ConfManager.Instance.TeachSubjects[subject].stu_ratio * count / 70f;
            }
        }

        public float GetEffect(int id)
        {
            float result = 0;
            TeacherData data = null;
            TeachSubject subject_conf = null;
            TeacherEffect effect_conf = null;
            int student_count = 0;
            int teacher_count = 0;
            // The TotalCount1 students are what each subject's teachers have to cover.
            int left_count = _school_info.StudentInfo.TotalCount1;
            foreach (KeyValuePair<int, Dictionary<int, TeacherData>> pair in _subject_dict)
            {
                // Each subject starts again with all students. Levels are taken in the order
                // TeacherLevels enumerates them, so earlier levels cover students first.
                student_count = left_count;
                subject_conf = ConfManager.Instance.TeachSubjects[pair.Key];
                foreach (TeacherLevel conf in ConfManager.Instance.TeacherLevels.Values)
                {
                    if (pair.Value.ContainsKey(conf.level))
                    {
                        data = pair.Value[conf.level];
                        effect_conf = conf.TeacherEffects[data.Subject];

                        teacher_count = conf.stu_count * subject_conf.stu_ratio * data.Count;
                        // When there are no students at all, the first level present counts with
                        // its full effect and the rest are skipped.
                        if (student_count == 0)
                        {
                            result += effect_conf.GetEffect(id);
                            break;
                        }
                        // With 100 students, a first level covering 60 adds its effect * 60/100
                        // and leaves 40; a second level covering 80 then adds its effect * 40/100
                        // and ends the subject.
                        if (teacher_count >= student_count)
                        {
                            result += effect_conf.GetEffect(id) * student_count / left_count;
                            break;
                        }
                        else
                        {
                            result += effect_conf.GetEffect(id) * teacher_count / left_count;
                            student_count -= teacher_count;
                        }
                    }
                }
            }
            return result;
        }

        // Get Teacher Count in level
        public int LevelCount(int level)
        {
            int count = 0;
            // Querying an unknown level adds an empty entry to _level_dict, and the count is then
            // 0; SubjectCount does the same for subjects.
            if (!_level_dict.ContainsKey(level))
            {
                _level_dict[level] = new Dictionary<int, TeacherData>();
            }
            foreach (TeacherData data in _level_dict[level].Values)
            {
                count += data.Count;
            }
            return count;
        }

        public int SubjectCount(int subject)
        {
            int count = 0;
            if (!_subject_dict.ContainsKey(subject))
            {
                _subject_dict[subject] = new Dictionary<int, TeacherData>();
            }
            foreach (TeacherData data in _subject_dict[subject].Values)
            {
                count += data.Count;
            }
            return count;
        }

        /// <summary>
        /// Sums each group's GetRetire(later) for the subject, passing later through with a default
        /// of 0; RetireLCount always calls GetRetire with no argument.
        /// </summary>
        public int RetireSCount(int subject, int later = 0)
        {
            if (!_subject_dict.ContainsKey(subject))
            {
                _subject_dict[subject] = new Dictionary<int, TeacherData>();
            }
            int count = 0;
            foreach (TeacherData data in _subject_dict[subject].Values)
            {
                count += data.GetRetire(later);
            }
            return count;
        }

        public int RetireLCount(int level)
        {
            if (!_level_dict.ContainsKey(level))
            {
                _level_dict[level] = new Dictionary<int, TeacherData>();
            }
            int count = 0;
            foreach (TeacherData data in _level_dict[level].Values)
            {
                count += data.GetRetire();
            }
            return count;
        }

        public void RetireHandle()
        {
            // Each group applies its own Retire; the count event and prestige recalculation then
            // run once for all groups.
            foreach (TeacherData data in _teacher_list)
            {
                data.Retire();
            }
            DoChangeEvent(OnCountChange, TotalCount);
            // Auto calc Prestige
            _school_info.CalcPrestige();
        }

        /// <summary>
        /// Returns the live inner dictionary, creating it if absent, so changing the result changes
        /// the index itself; SubjectInfo works the same way.
        /// </summary>
        public Dictionary<int, TeacherData> LevelInfo(int level)
        {
            if (!_level_dict.ContainsKey(level))
            {
                _level_dict[level] = new Dictionary<int, TeacherData>();
            }
            return _level_dict[level];
        }

        public Dictionary<int, TeacherData> SubjectInfo(int subject)
        {
            if (!_subject_dict.ContainsKey(subject))
            {
                _subject_dict[subject] = new Dictionary<int, TeacherData>();
            }
            return _subject_dict[subject];
        }

        public int SubjectLevelCount(int subject, int level)
        {
            // Unlike LevelCount and SubjectCount, missing keys here return 0 without adding
            // entries.
            if (!_subject_dict.ContainsKey(subject))
            {
                return 0;
            }
            if (!_subject_dict[subject].ContainsKey(level))
            {
                return 0;
            }
            return _subject_dict[subject][level].Count;
        }

        // Calc Subject Teach Number
        public int SubjectTeachCount(int subject)
        {
            // Returns 0 early for a subject with no index entry; otherwise computes the same
            // capacity sum as CheckTeacher.
            if (!_subject_dict.ContainsKey(subject))
            {
                return 0;
            }
            int count = 0;
            TeachSubject conf = ConfManager.Instance.TeachSubjects[subject];
            foreach (TeacherLevel level_conf in ConfManager.Instance.TeacherLevels.Values)
            {
                count += level_conf.stu_count * conf.stu_ratio * SubjectLevelCount(conf.id, level_conf.level);
            }
            return count;
        }

        /// <summary>
        /// Raises a TeacherWarn prompt, formatted with the subject name, for each configured
        /// subject whose capacity is below a non-negative course expectation.
        /// </summary>
        protected override void MonthHandle()
        {
            int count = 0;
            int expect_count = 0;
            foreach (TeachSubject conf in ConfManager.Instance.TeachSubjects.Values)
            {
                count = 0;
                foreach (TeacherLevel level_conf in ConfManager.Instance.TeacherLevels.Values)
                {
                    count += level_conf.stu_count * conf.stu_ratio * SubjectLevelCount(conf.id, level_conf.level);
                }
                expect_count = _school_info.CourseInfo.CourseExpect(conf.id);
                if (expect_count >= 0 && count < expect_count)
                {
                    DoPromptEvent(OnTeacherPrompt, string.Format(ConfManager.Instance.PromptKeys["TeacherWarn"], conf.name));
                }
            }
        }

        private void Reset()
        {
            _grow_dict.Clear();
            _teacher_list.Clear();
            _level_dict.Clear();
            _subject_dict.Clear();
            for (EffectType effect = EffectType.TeachTime1; effect <= EffectType.TeachTime_Project; effect++)
            {
                _grow_dict[(int)effect % 100] = 0;
            }
        }

        public override void Init()
        {
            Reset();
            int index;
            TeacherLevel conf;
            TeacherData data;
            foreach (TeacherInit init_conf in ConfManager.Instance.TeacherInits)
            {
                // A TeacherInit level missing from TeacherLevels makes this lookup throw.
                conf = ConfManager.Instance.TeacherLevels[init_conf.level];
                data = new TeacherData(
                    _school_info, 
                    init_conf.level, 
                    init_conf.subject);
                for (index = 0; index < init_conf.count; index++)
                {
                    // The birth year is the current year minus a random age drawn with bounds
                    // min_age and max_age + 1; in year 100, an age of 35 gives birth year 65.
                    data.Append(_school_info.TimeManager.CurrentYear - ConfManager.Instance.Random(conf.min_age, conf.max_age + 1));
                }
                _teacher_list.Add(data);
                // If two init entries share a level and subject, the later one replaces the index
                // entries, while both stay in _teacher_list.
                if (!_level_dict.ContainsKey(data.Level))
                {
                    _level_dict[data.Level] = new Dictionary<int, TeacherData>();
                }
                if (!_subject_dict.ContainsKey(data.Subject))
                {
                    _subject_dict[data.Subject] = new Dictionary<int, TeacherData>();
                }
                _level_dict[data.Level][data.Subject] = data;
                _subject_dict[data.Subject][data.Level] = data;
            }
        }

        public override void Init(Hashtable table)
        {
            Reset();
            // A null table leaves no teachers, with the grow keys still seeded by Reset.
            if (table == null)
            {
                return;
            }
            if (table.ContainsKey("teacher"))
            {
                TeacherData data;
                // Each item becomes a group restored by TeacherData.Init, then indexed the same
                // way as the groups built by Init().
                foreach (object item in table["teacher"] as ArrayList)
                {
                    data = new TeacherData(_school_info);
                    data.Init(item as Hashtable);
                    _teacher_list.Add(data);
                    if (!_level_dict.ContainsKey(data.Level))
                    {
                        _level_dict[data.Level] = new Dictionary<int, TeacherData>();
                    }
                    if (!_subject_dict.ContainsKey(data.Subject))
                    {
                        _subject_dict[data.Subject] = new Dictionary<int, TeacherData>();
                    }
                    _level_dict[data.Level][data.Subject] = data;
                    _subject_dict[data.Subject][data.Level] = data;
                }
            }
            if (table.ContainsKey("grow"))
            {
                // Grow values are decoded into the dictionary that Reset seeded.
                HashCodeTool.Decode(table["grow"] as Hashtable, _grow_dict);
            }
        }

        /// <summary>
        /// Saves the group list and grow dictionary under the keys that Init(Hashtable) reads; the
        /// two indexes are not saved but rebuilt on load.
        /// </summary>
        public override Hashtable Pack()
        {
            ArrayList teachers = new ArrayList();
            Hashtable table = new Hashtable();
            foreach (TeacherData data in _teacher_list)
            {
                teachers.Add(data.Pack());
            }
            table["teacher"] = teachers;
            table["grow"] = HashCodeTool.Encode(_grow_dict);
            return table;
        }
    }
}
