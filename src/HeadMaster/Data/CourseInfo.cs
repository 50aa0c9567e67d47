/*
 * Keeps, for each grade, how many lessons of each subject are scheduled. It turns those counts
 * into weighted effect totals through the subject table in ConfManager, and counts how many
 * students a subject reaches. Init rebuilds the counts from a saved Hashtable and Pack writes them
 * back out. The grade-to-subject dictionary is the only state, and it is shared by every method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    public class CourseInfo : CommonInfo
    {
        /// <summary>
        /// Maps grade to a subject-to-count table. A grade's inner table is created on its first
        /// write and then kept, so a grade that was emptied still has a key.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _course_dict;

        public CourseInfo(SchoolInfo school) : base(school)
        {
            _course_dict = new Dictionary<int, Dictionary<int, int>>();
        }

        /// <summary>
        /// True only when the grade has at least one subject entry, even if every count in it is 0;
        /// HasCourse, by contrast, needs a positive count.
        /// </summary>
        public bool HasExist(int grade)
        {
            if (_course_dict.ContainsKey(grade))
                return _course_dict[grade].Count > 0;
            return false;
        }

        public bool HasCourse(int subject)
        {
            // Scans every grade and stops at the first positive count for the subject, so zero
            // entries alone give false.
            foreach(Dictionary<int, int> v in _course_dict.Values)
            {
                if (v.ContainsKey(subject) && (v[subject] > 0))
                    return true;
            }
            return false;
        }

        public int GetCourse(int grade, int subject)
        {
            if (!_course_dict.ContainsKey(grade))
                return 0;
            if (!_course_dict[grade].ContainsKey(subject))
                return 0;
            return _course_dict[grade][subject]; 
        }

        public void SetCourse(int grade, int subject, int count)
        {
            if (!_course_dict.ContainsKey(grade))
                _course_dict[grade] = new Dictionary<int, int>();
            _course_dict[grade][subject] = count; 
        }

        /// <summary>
        /// Replaces the grade's whole table with copies of course_dict's entries, so later changes
        /// to course_dict, like the Clear in Init, do not reach the stored data.
        /// </summary>
        public void SetCourse(int grade, Dictionary<int, int> course_dict)
        {
            if (!_course_dict.ContainsKey(grade))
                _course_dict[grade] = new Dictionary<int, int>();
            else
                _course_dict[grade].Clear();
            foreach(KeyValuePair<int, int> kv in course_dict)
                _course_dict[grade][kv.Key] = kv.Value;
        }

        public float GetEffect(int grade, int id)
        {
            float v = 0.0f;
            if (!_course_dict.ContainsKey(grade))
                return 0.0f;
            TeachSubject ts;
            // Effect ids 201 to 209 cap each subject's count at its study_max before weighting.
            // For example, with study_max 4, a count of 6 contributes effect*4. Other ids use the
            // raw count.
            if ((id >= (int)EffectType.StudyTime1) && (id <= (int)EffectType.StudyTime9))
            {
                foreach(KeyValuePair<int, int> kv in _course_dict[grade])
                {
                    ts = ConfManager.Instance.TeachSubjects[kv.Key];
                    if (kv.Value > ts.study_max)
                        v += ts.GetEffect(id) * ts.study_max;  
                    else
                        v += ts.GetEffect(id) * kv.Value;
                }
            }
            else
            {
                // Weights the raw count. For example, counts 3 and 2 for subjects with effects 1.5
                // and 2.0 give 4.5 + 4.0 = 8.0.
                foreach(KeyValuePair<int, int> kv in _course_dict[grade])
                {
                    ts = ConfManager.Instance.TeachSubjects[kv.Key];
                    v += ts.GetEffect(id) * kv.Value;
                }
            }
            return v; 
        }

        public int CourseExpect(int id)
        {
            TeachSubject ts = ConfManager.Instance.TeachSubjects[id];
            // A subject with a nonzero must flag is expected of every student, so the school-wide
            // ExpectCount is returned without looking at the grades.
            if (ts.must != 0)
                return _school_info.StudentInfo.ExpectCount;
            if (_school_info.Teach)
            {
                int count = 0;
                foreach(KeyValuePair<int, Dictionary<int, int>> kv in _course_dict)
                {
                    // Adds the students of each grade that schedules the subject at least once.
                    // The -1 below marks a subject that is not required and is read while the
                    // school's Teach flag is off.
                    if (kv.Value.ContainsKey(id) && (kv.Value[id] > 0))
                        count += _school_info.StudentInfo.GradeCount(kv.Key, false); 
                }
                return count;
            }
            return -1;
        }

        /* Interface */
        /* Base interface */
        private void Reset()
        {
            _course_dict.Clear();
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
            // The new format holds one subject table under "course" that is copied to every grade
            // in StudentGrade2s. The old format has one table per grade, keyed by the grade number
            // as a string, which is the layout Pack writes.
            Dictionary<int, int> course_dict = new Dictionary<int, int>();
            /* new data */
            if (table.ContainsKey("course"))
            {
                HashCodeTool.Decode(table["course"] as Hashtable, course_dict);
                foreach(StudentGrade sg in ConfManager.Instance.StudentGrade2s)
                {
                    SetCourse(sg.grade, course_dict);
                }
            }
            /* old data */
            else
            {
                foreach(StudentGrade sg in ConfManager.Instance.StudentGrade2s)
                {
                    if (table.ContainsKey(sg.grade.ToString()))
                    {
                        HashCodeTool.Decode(table[sg.grade.ToString()] as Hashtable, course_dict);
                        SetCourse(sg.grade, course_dict);
                        // course_dict is reused across grades, so it is emptied after each copy to
                        // keep one grade's subjects from leaking into the next.
                        course_dict.Clear();
                    }
                }
            } 
        }

        public override Hashtable Pack()
        {
            Hashtable table = new Hashtable();
            foreach(KeyValuePair<int, Dictionary<int, int>> kv in _course_dict)
                table[kv.Key.ToString()] = HashCodeTool.Encode(kv.Value);
            return table;
        }
    }
}
