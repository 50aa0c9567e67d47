/*
 * Turns study promotion and demotion events into popups and, once the player confirms, applies
 * them. TeachTrigger.CalcStudyGrow builds the "info" argument: a list of Hashtables, each with
 * grade, level, skill and count. OnHandle groups that list by level and writes a one-line summary
 * into the popup's content template, with a single middle button bound to OnClick. OnClick reads
 * the same list back from the event held in _event_info, moves the students in each grade, charges
 * the study points they used, then calls Finish. The demotion handler repeats the promotion flow
 * but uses down_next and down_limit instead of up_next and up_limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Events;

using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    /// <summary>
    /// 课业上升，处理器。
    /// </summary>
    public class StudyUpWorkHandler : CommonHandler
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="panel">面板游戏对象</param>
        public StudyUpWorkHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school,
            manager)
        {
            // The "StudyUpWork" popup entry supplies the title, the content template and the
            // middle button label that OnHandle uses.
            _popup_msg = ConfManager.Instance.PopupMsgs["StudyUpWork"];
        }

        /// <summary>
        /// 事件处理的处理函数。
        /// </summary>
        /// <param name="info">事件参数</param>
        protected override void OnHandle(EventInfo info)
        {
            // The builder is declared outside the try so the popup is still filled even when
            // parsing fails; in that case it shows whatever text was built before the exception.
            StringBuilder sb = new StringBuilder();
            try
            {
                // Totals counts per level across all grades and skills. For example, entries
                // {level 2, count 3} and {level 2, count 1} become one entry, 2 → 4, and produce a
                // single "4名…" phrase.
                Dictionary<int, int> level_count = new Dictionary<int, int>();
                ArrayList arrayList = info._args["info"] as ArrayList;
                if (arrayList != null)
                {
                    foreach (object obj in arrayList)
                    {
                        Hashtable hashtable = obj as Hashtable;

                        int level = Int32.Parse(hashtable["level"].ToString());
                        // An entry without "count" stands for one student.
                        int count = (hashtable.ContainsKey("count") ? Int32.Parse(hashtable["count"].ToString()) : 1);
                        if (level_count.ContainsKey(level))
                        {
                            level_count[level] += count;
                        }
                        else
                        {
                            level_count[level] = count;
                        }
                    }
                }

                foreach (KeyValuePair<int, int> kvp in level_count)
                {
                    // Each phrase names the source level and the level found through its up_next.
                    // If a key is missing from StudentLevels, the lookup throws and the catch
                    // below ends the summary.
                    StudentLevel lc = ConfManager.Instance.StudentLevels[kvp.Key];
                    sb.Append(kvp.Value);
                    sb.Append("名");
                    sb.Append(lc.name);
                    sb.Append("学生上升到");
                    sb.Append(ConfManager.Instance.StudentLevels[lc.up_next].name);
                    sb.Append("、");
                }

                // Swaps the trailing "、" separator for "。" to end the sentence. If the list was
                // empty or missing, the builder is empty, the start index is -1, and this call
                // throws; the catch logs it and the popup gets an empty summary.
                sb.Replace('、', '。', sb.Length - 1, 1);
            }
            catch (Exception e)
            {
                // Any parse or lookup failure is only logged. The popup below is still set up, so
                // the event can always be closed.
                Debug.LogError(e.Message);
            }


            _popup_control.SetTitle(_popup_msg.title);
            // The template's {0} receives the joined summary sentence.
            _popup_control.SetContent(string.Format(_popup_msg.content, sb.ToString()));
            // Nothing changes in the school data until the player presses this button.
            _popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnClick);
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        protected override void OnClick()
        {
            try
            {
                // Works per raw entry rather than from the per-level totals. Each move depends on
                // the entry's grade and skill, which the totals merged away.
                ArrayList arrayList = _event_info._args["info"] as ArrayList;
                if (arrayList != null)
                {
                    GradeInfo grade_info;
                    foreach (object obj in arrayList)
                    {
                        Hashtable hashtable = obj as Hashtable;

                        int grade = Int32.Parse(hashtable["grade"].ToString());
                        int level = Int32.Parse(hashtable["level"].ToString());
                        int skill = Int32.Parse(hashtable["skill"].ToString());
                        int count = (hashtable.ContainsKey("count") ? Int32.Parse(hashtable["count"].ToString()) : 1);

                        StudentLevel conf = ConfManager.Instance.StudentLevels[level];
                        // Entries whose grade has no GradeInfo are skipped.
                        grade_info = _school_info.StudentInfo.GetGradeInfo(grade, false);
                        if (grade_info != null)
                        {
                            // Moves count students of this skill from level to up_next, then takes
                            // up_limit points per moved student from the source level. For
                            // example, up_limit 10 and count 2 charge 20 points.
                            grade_info.UpgradeStudent(level, conf.up_next, (StudentSkill) skill, count);
                            grade_info.UseStudyPoint(level, conf.up_limit * count);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Entries applied before a failure stay applied. The rest of the list is
                // abandoned.
                Debug.LogError(e.Message);
            }

            // Finish runs whether or not the loop succeeded.
            Finish();
        }
    }

    /// <summary>
    /// 课业下降，处理器。
    /// </summary>
    public class StudyDownWorkHandler : CommonHandler
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="panel">面板游戏对象</param>
        public StudyDownWorkHandler(GameObject panel, SchoolInfo school, IEventManager manager) : base(panel, school,
            manager)
        {
            // Reads the "StudyDownWork" popup entry, which has the same fields as the promotion
            // one.
            _popup_msg = ConfManager.Instance.PopupMsgs["StudyDownWork"];
        }

        /// <summary>
        /// 事件处理的处理函数。
        /// </summary>
        /// <param name="info">事件参数</param>
        protected override void OnHandle(EventInfo info)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                Dictionary<int, int> level_count = new Dictionary<int, int>();
                ArrayList arrayList = info._args["info"] as ArrayList;
                if (arrayList != null)
                {
                    foreach (object obj in arrayList)
                    {
                        Hashtable hashtable = obj as Hashtable;

                        int level = Int32.Parse(hashtable["level"].ToString());
                        int count = (hashtable.ContainsKey("count") ? Int32.Parse(hashtable["count"].ToString()) : 1);
                        if (level_count.ContainsKey(level))
                        {
                            level_count[level] += count;
                        }
                        else
                        {
                            level_count[level] = count;
                        }
                    }
                }

                foreach (KeyValuePair<int, int> kvp in level_count)
                {
                    StudentLevel lc = ConfManager.Instance.StudentLevels[kvp.Key];
                    sb.Append(kvp.Value);
                    sb.Append("名");
                    sb.Append(lc.name);
                    sb.Append("学生下降到");
                    // The target level comes from down_next rather than up_next. The grouping and
                    // the sentence ending work as in the promotion handler.
                    sb.Append(ConfManager.Instance.StudentLevels[lc.down_next].name);
                    sb.Append("、");
                }

                sb.Replace('、', '。', sb.Length - 1, 1);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            _popup_control.SetTitle(_popup_msg.title);
            _popup_control.SetContent(string.Format(_popup_msg.content, sb.ToString()));
            _popup_control.SetButton(PopupButton.Middle, _popup_msg.middle, OnClick);
        }

        /// <summary>
        /// 点击事件按钮发生的回调函数。
        /// </summary>
        protected override void OnClick()
        {
            try
            {
                ArrayList arrayList = _event_info._args["info"] as ArrayList;
                if (arrayList != null)
                {
                    GradeInfo grade_info;
                    foreach (object obj in arrayList)
                    {
                        Hashtable hashtable = obj as Hashtable;

                        int grade = Int32.Parse(hashtable["grade"].ToString());
                        int level = Int32.Parse(hashtable["level"].ToString());
                        int skill = Int32.Parse(hashtable["skill"].ToString());
                        int count = (hashtable.ContainsKey("count") ? Int32.Parse(hashtable["count"].ToString()) : 1);

                        StudentLevel conf = ConfManager.Instance.StudentLevels[level];
                        grade_info = _school_info.StudentInfo.GetGradeInfo(grade, false);
                        if (grade_info != null)
                        {
                            // Students go to down_next, and down_limit times count is passed to
                            // UseStudyPoint. The same GradeInfo.UpgradeStudent call moves students
                            // in either direction.
                            grade_info.UpgradeStudent(level, conf.down_next, (StudentSkill) skill, count);
                            grade_info.UseStudyPoint(level, conf.down_limit * count);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            Finish();
        }
    }
}
