/*
 * Holds the triggers that turn teaching time into queued events. TeachTrigger runs two routines
 * each time it works. CalcSkillGrow may give one student with no skill a skill, spending that
 * grade's skill points. On the configured study day, CalcStudyGrow compares each level's unused
 * study points with its limits and queues "StudyUpWork" and/or "StudyDownWork" events for the
 * handlers to apply. FirstTeachTrigger and SecondTeachTrigger keep that behaviour and also queue
 * named start and stop events. TeacherRetireTrigger totals retiring teachers across all teacher
 * levels and queues one "TeacherRetire" event when that total is non-zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;

namespace HeadMaster.Event
{
    /// <summary>
    /// 教育事件，触发器。
    /// </summary>
    public class TeachTrigger : CommonTrigger
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        public TeachTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        /// <summary>
        /// 触发时，调用。
        /// </summary>
        protected override void OnWork()
        {
            // 生成技能
            CalcSkillGrow();

            // 计算课业效果
            if (_school_info.TimeManager.CurrentDay == ConfManager.Instance.SchoolParams["StudyUpDay"])
            {
                // Study changes are worked out only on the day equal to the "StudyUpDay" school
                // parameter. Skill growth above runs on every call.
                if (CalcStudyGrow())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 计算课业上升和下降。
        /// </summary>
        /// <returns>假为不触发</returns>
        protected virtual bool CalcStudyGrow()
        {
            // move_count is how many students the points can still move, and count is how many
            // students hold the current skill.
            float unuse = 0.0f;
            int move_count = 0;
            int count = 0;
            Hashtable hash;
            GradeInfo g_info = null;
            StudentSkill s_index;
            ArrayList up_list = new ArrayList();
            ArrayList down_list = new ArrayList();

            // Grades come from the StudentGrade2s config. A grade with no GradeInfo in this school
            // is skipped.
            foreach (StudentGrade grade in ConfManager.Instance.StudentGrade2s)
            {
                g_info = _school_info.StudentInfo.GetGradeInfo(grade.grade, false);
                if (g_info == null)
                {
                    continue;
                }
                foreach (StudentLevel level in ConfManager.Instance.StudentLevels.Values)
                {
                    // Unused study points are stored per level within the grade. Every level is
                    // tested once per grade.
                    unuse = g_info.GetUnuseStudy(level.level);
                    // A negative up_next means the level has nowhere to go up. Demotion is tested
                    // only when promotion does not apply, so a level produces up entries or down
                    // entries in one pass, never both.
                    if (level.up_next >= 0 && unuse >= level.up_limit)
                    {
                        // Each up_limit worth of points moves one student, truncated. For example,
                        // 25 points with up_limit 10 give a move_count of 2.
                        move_count = (int) (unuse / level.up_limit);
                        // Walks skills from None up to Act, filling the batch from lower skill ids
                        // first.
                        for (s_index = StudentSkill.None; (int) s_index <= (int) StudentSkill.Act; s_index++)
                        {
                            count = g_info.GetLevelSkill(level.level, s_index);
                            if (count > 0)
                            {
                                // Worked example: move_count 2, with 1 student at the first skill
                                // and 3 at the next. The first skill takes all 1 (move_count drops
                                // to 1). The second takes the remaining 1 and ends the loop. If
                                // move_count equals count, the else branch records count and
                                // stops.
                                if (move_count > count)
                                {
                                    hash = new Hashtable();
                                    hash["grade"] = grade.grade;
                                    hash["level"] = level.level;
                                    hash["skill"] = (int) s_index;
                                    hash["count"] = count;
                                    up_list.Add(hash);
                                    move_count -= count;
                                }
                                else
                                {
                                    // The final entry uses up what is left of move_count. If
                                    // skills run out first, the leftover moves are dropped.
                                    hash = new Hashtable();
                                    hash["grade"] = grade.grade;
                                    hash["level"] = level.level;
                                    hash["skill"] = (int) s_index;
                                    hash["count"] = move_count;
                                    up_list.Add(hash);
                                    break;
                                }
                            }
                        }
                    }
                    else if (level.down_next >= 0 && unuse <= level.down_limit)
                    {
                        // The quotient of unuse and down_limit is truncated toward zero. For
                        // example, 0 points give a move_count of 0, which still adds an entry with
                        // count 0 at the first non-empty skill.
                        move_count = (int) (unuse / level.down_limit);
                        // Fills skills in the same order as the promotion branch, and each entry
                        // goes into down_list instead.
                        for (s_index = StudentSkill.None; (int) s_index <= (int) StudentSkill.Act; s_index++)
                        {
                            count = g_info.GetLevelSkill(level.level, s_index);
                            if (count > 0)
                            {
                                if (move_count > count)
                                {
                                    hash = new Hashtable();
                                    hash["grade"] = grade.grade;
                                    hash["level"] = level.level;
                                    hash["skill"] = (int) s_index;
                                    hash["count"] = count;
                                    down_list.Add(hash);
                                    move_count -= count;
                                }
                                else
                                {
                                    hash = new Hashtable();
                                    hash["grade"] = grade.grade;
                                    hash["level"] = level.level;
                                    hash["skill"] = (int) s_index;
                                    hash["count"] = move_count;
                                    down_list.Add(hash);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Promotions and demotions of one pass are each sent as their own event.
            if (up_list.Count > 0)
            {
                // One event carries every promotion entry for all grades and levels.
                // StudyUpWorkHandler reads the list back under the "info" key.
                EventInfo evt = _event_manager.AllocEvent();
                evt._name = "StudyUpWork";
                evt._args["info"] = up_list;
                _event_manager.AppendEvent(evt);
            }

            if (down_list.Count > 0)
            {
                EventInfo evt = _event_manager.AllocEvent();
                evt._name = "StudyDownWork";
                evt._args["info"] = down_list;
                _event_manager.AppendEvent(evt);

                // Returns true once a demotion event is queued, whether or not a promotion event
                // was also queued.
                return true;
            }

            // Reached only when there are no demotions, so the result is true exactly when at
            // least one event was queued.
            return up_list.Count > 0;
        }

        /// <summary>
        /// 增加学生技能分布。
        /// </summary>
        /// <returns>假为不生成</returns>
        protected virtual bool CalcSkillGrow()
        {
            // Gives at most one skill per call: the first grade and skill that succeed end the
            // method with true.
            GradeInfo g_info = null;
            int weight = 0;
            int r_value = 0;
            List<StudentLevel> list = new List<StudentLevel>();
            foreach (StudentGrade grade in ConfManager.Instance.StudentGrade2s)
            {
                g_info = _school_info.StudentInfo.GetGradeInfo(grade.grade, false);
                if (g_info == null)
                {
                    continue;
                }
                foreach (StudentSkinfo skinfo in ConfManager.Instance.StudentSkinfos.Values)
                {
                    // A skill is eligible only when the grade has saved at least point_limit
                    // points for it and fewer than count_limit students already hold it.
                    if (g_info.GetSkillPoint(skinfo.id) < skinfo.point_limit)
                    {
                        continue;
                    }
                    if (g_info.GetSkillCount((StudentSkill) skinfo.id) >= skinfo.count_limit)
                    {
                        continue;
                    }

                    // The list and weight are rebuilt for each skill, because which levels qualify
                    // depends on the skill id.
                    list.Clear();
                    weight = 0;
                    foreach (StudentLevel level in ConfManager.Instance.StudentLevels.Values)
                    {
                        // A level qualifies when the skill id lies within its skill_down..skill_up
                        // range and it still has students with no skill to convert.
                        if (level.skill_down <= skinfo.id && level.skill_up >= skinfo.id &&
                            g_info.GetLevelSkill(level.level, StudentSkill.None) > 0)
                        {
                            weight += level.skill_weight;
                            list.Add(level);
                        }
                    }
                    if (weight == 0)
                    {
                        continue;
                    }

                    // Weighted pick across the qualifying levels. For example, weights 3 and 5
                    // give a total of 8; r_value 4 fails 4 < 3, drops to 1, then passes 1 < 5, so
                    // the second level is chosen.
                    r_value = ConfManager.Instance.Random(0, weight);
                    foreach (StudentLevel level in list)
                    {
                        if (r_value < level.skill_weight)
                        {
                            // Spends point_limit of the grade's points for this skill and turns
                            // one no-skill student at the chosen level into a holder of the skill.
                            g_info.UpdSkillPoint(skinfo.id, -skinfo.point_limit);
                            g_info.ChangeStudent(level.level, StudentSkill.None, (StudentSkill) skinfo.id, 1);
                            return true;
                        }

                        r_value -= level.skill_weight;
                    }
                }
            }

            // No grade and skill pair met its limits, or no level was picked.
            return false;
        }

        /// <summary>
        /// 是否满足触发条件。
        /// </summary>
        /// <returns>假为不满足</returns>
        protected override bool OnCheck()
        {
            // Always true, so the decision rests on the day check in OnWork.
            return true;
        }
    }

    /// <summary>
    /// 教育事件，触发器（第一次教育时触发）。
    /// </summary>
    public class FirstTeachTrigger : TeachTrigger
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        public FirstTeachTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        /// <summary>
        /// 触发时，调用。
        /// </summary>
        protected override void OnStart()
        {
            // Queues an argument-less "FirstTeachStart" event. The teaching work itself is
            // inherited unchanged.
            EventInfo evt = _event_manager.AllocEvent();
            evt._name = "FirstTeachStart";
            _event_manager.AppendEvent(evt);
        }

        /// <summary>
        /// 结束时，调用。
        /// </summary>
        protected override void OnStop()
        {
            // Queues "FirstTeachStop", which handlers can use to close the first teaching period.
            EventInfo evt = _event_manager.AllocEvent();
            evt._name = "FirstTeachStop";
            _event_manager.AppendEvent(evt);
        }
    }

    /// <summary>
    /// 教育事件，触发器（第二次教育时触发）。
    /// </summary>
    public class SecondTeachTrigger : TeachTrigger
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        public SecondTeachTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        /// <summary>
        /// 触发时，调用。
        /// </summary>
        protected override void OnStart()
        {
            // Same pattern as FirstTeachTrigger, with "Second" event names.
            EventInfo evt = _event_manager.AllocEvent();
            evt._name = "SecondTeachStart";
            _event_manager.AppendEvent(evt);
        }

        /// <summary>
        /// 结束时，调用。
        /// </summary>
        protected override void OnStop()
        {
            EventInfo evt = _event_manager.AllocEvent();
            evt._name = "SecondTeachStop";
            _event_manager.AppendEvent(evt);
        }
    }

    /// <summary>
    /// 教师退休，触发器。
    /// </summary>
    public class TeacherRetireTrigger : CommonTrigger
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        public TeacherRetireTrigger(SchoolInfo school, IEventManager manager) : base(school, manager)
        {
        }

        /// <summary>
        /// 触发时，调用。
        /// </summary>
        protected override void OnWork()
        {
            // Adds up RetireLCount over every configured teacher level.
            int total = 0;
            foreach (TeacherLevel level in ConfManager.Instance.TeacherLevels.Values)
            {
                total += _school_info.TeacherInfo.RetireLCount(level.level);
            }
            // Nothing is queued when no teacher is retiring. The event carries only the total
            // under "count".
            if (total > 0)
            {
                EventInfo evt = _event_manager.AllocEvent();
                evt._name = "TeacherRetire";
                evt._args["count"] = total;
                _event_manager.AppendEvent(evt);
            }
        }

        /// <summary>
        /// 是否满足触发条件。
        /// </summary>
        /// <returns>假为不满足</returns>
        protected override bool OnCheck()
        {
            return true;
        }
    }
}
