/*
 * Tracks a school's students as GradeInfo objects and turns them into counts, daily growth,
 * contest entries, medals, stories, donations, scores and prestige. Current grades are keyed 0 to
 * 3, and finished graduating classes are kept in a history keyed by GradeIndex. EnterEnroll
 * creates grade 0. EnterNewYear shifts each current grade up one key, moves grade 3 into history
 * and recomputes the cached historical quality. Most per-grade updates skip grade 0 and any grade
 * whose HTestData.State is not None, while totals over exam results read both history and current
 * grades. Init(Hashtable) and Pack convert the whole state, including medal and story data, to and
 * from hashtables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    /// <summary>
    /// 学生统计
    /// </summary>
    public class StudentInfo : CommonInfo
    {
        // 年级信息
        private Dictionary<int, GradeInfo> _cur_grade_dict;
        // 历史年级信息
        private Dictionary<int, GradeInfo> _his_grade_dict;
        // 历史综合能力
        private int _his_qualt;
        // 校庆奖章
        private MedalData _medal_data;
        // 大事记
        private StoryData _story_data;

        // 人数变化事件
        public event ChangeEvent OnCountChange;

        /// <summary>
        /// 构造函数
        /// </summary>
        public StudentInfo(SchoolInfo school) : base(school)
        {
            // Grade keys are written only by EnterEnroll, EnterNewYear and Init(Hashtable), so a
            // new instance has no grades until one of these runs.
            _his_qualt = 0;
            _medal_data = new MedalData();
            _story_data = new StoryData();

            _cur_grade_dict = new Dictionary<int, GradeInfo>();
            _his_grade_dict = new Dictionary<int, GradeInfo>();
        }

        /// <summary>
        /// 校庆奖章数据
        /// </summary>
        public MedalData MedalData
        {
            get
            {
                return _medal_data;
            }
        }

        /// <summary>
        /// 大事记数据
        /// </summary>
        public StoryData StoryData
        {
            get
            {
                return _story_data;
            }
        }

        /// <summary>
        /// 总人数(包含高考未完成的人)
        /// </summary>
        public int TotalCount
        {
            get
            {
                // Sums every current grade, including the enrolling grade 0 and grades whose exam
                // is Over; graduated classes in the history are not counted.
                int count = 0;

                foreach (GradeInfo ginfo in _cur_grade_dict.Values)
                {
                    count += ginfo.TotalCount;
                }
                return count;
            }
        }

        /// <summary>
        /// 总人数(不包含高考完成的人)
        /// </summary>
        public int TotalCount1
        {
            get
            {
                // Same sum as TotalCount but skips grades whose exam state is Over; this is the
                // value sent with OnCountChange.
                int count = 0;

                foreach (GradeInfo ginfo in _cur_grade_dict.Values)
                {
                    if (ginfo.HTestData.State != HTestState.Over)
                    {
                        count += ginfo.TotalCount;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// 本学期预计在校人数
        /// </summary>
        public int ExpectCount
        {
            get
            {
                // Adds the enrolment plan to the current head count only while EnrollFlag is set,
                // e.g. 900 students plus a plan of 300 gives 1,200.
                int count = TotalCount1;

                if (_school_info.EnrollInfo.EnrollFlag)
                {
                    count += _school_info.EnrollInfo.PlanCount;
                }
                return count;
            }
        }

        /// <summary>
        /// 总情绪值
        /// </summary>
        public float TotalEmotn
        {
            get
            {
                foreach (GradeInfo ginfo in _cur_grade_dict.Values)
                {
                    if (ginfo.HTestData.State != HTestState.Over)
                    {
                        return ginfo.GetEmotnPoint();
                    }
                }
                return 0f;
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        public void AddValue(int type, int value)
        {
            // Each handled case updates only grades with a key above 0 whose exam state is None,
            // so the enrolling grade and grades taking or past the exam are left alone; unlisted
            // types do nothing.
            switch ((ValueType)type)
            {
                case ValueType.StudentPress:
                    break;
                case ValueType.StudentQualt:
                    foreach (KeyValuePair<int, GradeInfo> gpair in _cur_grade_dict)
                    {
                        if (gpair.Value.HTestData.State == HTestState.None && gpair.Key > 0)
                        {
                            gpair.Value.UpdQualtPoint(value);
                        }
                    }
                    break;
                case ValueType.StudentEmotn:
                    foreach (KeyValuePair<int, GradeInfo> gpair in _cur_grade_dict)
                    {
                        if (gpair.Value.HTestData.State == HTestState.None && gpair.Key > 0)
                        {
                            gpair.Value.UpdEmotnPoint(value);
                        }
                    }
                    break;
                case ValueType.StudentStudy:
                    foreach (KeyValuePair<int, GradeInfo> gpair in _cur_grade_dict)
                    {
                        if (gpair.Value.HTestData.State == HTestState.None && gpair.Key > 0)
                        {
                            gpair.Value.UpdStudyPoint(value);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取修改值
        /// </summary>
        public long GetValue(int type, int grade = -1, int level = -1)
        {
            // Each branch looks the grade up through GetGradeInfo, so a missing grade, the default
            // grade -1 or a grade whose exam is Over falls through to 0.
            switch ((ValueType)type)
            {
                case ValueType.StudentPress:
                    break;
                case ValueType.StudentQualt:
                    GradeInfo ginfo1 = GetGradeInfo(grade);
                    if (ginfo1 != null)
                    {
                        int pday = 0;
                        int day = _school_info.TimeManager.CurrentDay;
                        StudentGrade sgrade = ConfManager.Instance.StudentGrades[grade];
                        SchoolMonth smonth = ConfManager.Instance.SchoolMonths[_school_info.TimeManager.CurrentMonth];

                        // pday counts study days so far: the grade's start_day, plus study_day of
                        // the current month, plus the days elapsed this month capped at this
                        // grade's grade_days. Example: start_day 100, study_day 20, grade_days 15
                        // and CurrentDay 10 give 100+20+10 = 130, and 260 points then project to
                        // 260/130*600 = 1200 for a total_day of 600.
                        pday = sgrade.start_day + smonth.study_day;
                        if (smonth.grade_days[grade] < day)
                        {
                            pday += smonth.grade_days[grade];
                        }
                        else
                        {
                            pday += day;
                        }
                        // Extrapolates the points so far to a full course. GetQualtPoint is a
                        // float, so the division does not truncate, and a pday of 0 gives
                        // infinity instead of throwing.
                        return (long)((ginfo1.GetQualtPoint() / pday) * sgrade.total_day);
                    }
                    break;
                case ValueType.StudentEmotn:
                    GradeInfo ginfo2 = GetGradeInfo(grade);
                    if (ginfo2 != null)
                    {
                        return (long)ginfo2.GetEmotnPoint();
                    }
                    break;
                case ValueType.StudentStudy:
                    GradeInfo ginfo3 = GetGradeInfo(grade);
                    if (ginfo3 != null)
                    {
                        int pday = 0;
                        int day = _school_info.TimeManager.CurrentDay;
                        StudentGrade sgrade = ConfManager.Instance.StudentGrades[grade];
                        SchoolMonth smonth = ConfManager.Instance.SchoolMonths[_school_info.TimeManager.CurrentMonth];

                        // Same pday as the StudentQualt branch; the total study for the requested
                        // level is projected over total_day the same way.
                        pday = sgrade.start_day + smonth.study_day;
                        if (smonth.grade_days[grade] < day)
                        {
                            pday += smonth.grade_days[grade];
                        }
                        else
                        {
                            pday += day;
                        }
                        return (long)((ginfo3.GetTotalStudy(level) / pday) * sgrade.total_day);
                    }
                    break;
            }
            return 0L;
        }

        /// <summary>
        /// 进入准备期
        /// </summary>
        public void EnterEnroll()
        {
            // Overwrites any grade 0 already present with a fresh GradeInfo for the current year;
            // EnterNewYear later promotes it to grade 1.
            _cur_grade_dict[0] = new GradeInfo(_school_info, _school_info.TimeManager.CurrentYear);
            _cur_grade_dict[0].Init();
        }

        /// <summary>
        /// 进入新的一年
        /// </summary>
        public void EnterNewYear()
        {
            // The moves run from grade 3 down to grade 0 so each key is emptied before the grade
            // below is written into it; in the opposite order grade 1 would overwrite grade 2
            // before grade 2 moved. A missing grade leaves a gap, e.g. with no grade 0 the new
            // year has no grade 1.
            GradeInfo ginfo = null;

            // 高三升为历史
            if (_cur_grade_dict.ContainsKey(3))
            {
                ginfo = _cur_grade_dict[3];
                // History is keyed by GradeIndex, so a class with the same GradeIndex as an
                // earlier one replaces it.
                _his_grade_dict[ginfo.GradeIndex] = ginfo;
                _cur_grade_dict.Remove(3);
            }
            // 高二升为高三
            if (_cur_grade_dict.ContainsKey(2))
            {
                ginfo = _cur_grade_dict[2];
                _cur_grade_dict[3] = ginfo;
                _cur_grade_dict.Remove(2);
            }
            // 高一升为高二
            if (_cur_grade_dict.ContainsKey(1))
            {
                ginfo = _cur_grade_dict[1];
                _cur_grade_dict[2] = ginfo;
                _cur_grade_dict.Remove(1);
            }
            // 预备升为高一
            if (_cur_grade_dict.ContainsKey(0))
            {
                ginfo = _cur_grade_dict[0];
                _cur_grade_dict[1] = ginfo;
                _cur_grade_dict.Remove(0);
            }
            // 计算高考完成前的历史综合能力
            _his_qualt = GetHisQualt();
        }

        /// <summary>
        /// 重新计算总人数
        /// </summary>
        public void RefreshCount()
        {
            // Raises OnCountChange through DoChangeEvent with TotalCount1, the count that leaves
            // out grades whose exam is Over.
            DoChangeEvent(OnCountChange, TotalCount1);
        }

        /// <summary>
        /// 获取年级信息
        /// </summary>
        public GradeInfo GetGradeInfo(int grade, bool include_over = false)
        {
            if (!_cur_grade_dict.ContainsKey(grade))
            {
                return null;
            }
            // By default a grade that has finished the exam is hidden as if absent. Pass
            // include_over true to reach it, for example for exam results.
            if (!include_over && _cur_grade_dict[grade].HTestData.State == HTestState.Over)
            {
                return null;
            }
            return _cur_grade_dict[grade];
        }

        /// <summary>
        /// 获取水平为level的学生人数
        /// </summary>
        public int LevelCount(int level, bool include_over = true)
        {
            // Unlike GetGradeInfo, include_over defaults to true here, so grades past the exam are
            // counted unless the caller passes false; history is never included.
            int count = 0;

            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                if (!include_over && ginfo.HTestData.State == HTestState.Over)
                {
                    continue;
                }
                count += ginfo.GetLevelCount(level);
            }
            return count;
        }

        /// <summary>
        /// 获取年级总人数
        /// </summary>
        public int GradeCount(int grade, bool include_over = true)
        {
            // include_over is passed to GetGradeInfo, whose own default is false; an absent or
            // hidden grade counts as 0.
            GradeInfo ginfo = GetGradeInfo(grade, include_over);
            if (ginfo == null)
            {
                return 0;
            }
            return ginfo.TotalCount;
        }

        /// <summary>
        /// 获取年级等级人数
        /// </summary>
        public int GradeLevelCount(int grade, int level, bool include_over = true)
        {
            GradeInfo ginfo = GetGradeInfo(grade, include_over);
            if (ginfo == null)
            {
                return 0;
            }
            return ginfo.GetLevelCount(level);
        }

        /// <summary>
        /// 获取年级专攻人数
        /// </summary>
        public int GradeSkillCount(int grade, int skill, bool include_over = true)
        {
            // The int skill is cast to StudentSkill; an absent or hidden grade counts as 0.
            GradeInfo ginfo = GetGradeInfo(grade, include_over);
            if (ginfo == null)
            {
                return 0;
            }
            return ginfo.GetSkillCount((StudentSkill)skill);
        }

        /// <summary>
        /// 日常积累分数
        /// </summary>
        public void GenerateScore(int id, int year)
        {
            // Uses the same filter as AddValue and passes the dictionary key as the grade number,
            // so only grades above 0 with exam state None accumulate scores.
            foreach (KeyValuePair<int, GradeInfo> gpair in _cur_grade_dict)
            {
                if (gpair.Value.HTestData.State == HTestState.None && gpair.Key > 0)
                {
                    gpair.Value.GenerateScore(id, year, gpair.Key);
                }
            }
        }

        /// <summary>
        /// 判断层级化比赛的参赛人数
        /// </summary>
        public int GenerateCtest(int grade, StudentCtest conf)
        {
            // Uses GradeSkillCount's default include_over true, so a grade whose exam is Over still
            // counts its students.
            int count = GradeSkillCount(grade, conf.skill);
            // No students with this skill means no entrants, and this also keeps count away from
            // the divisions below.
            if (count == 0)
            {
                return 0;
            }
            StudentCcalc ccalc = ConfManager.Instance.StudentCcalcs[conf.id][grade];
            // level_count is the number SubjectLevelCount reports for this skill and the
            // TeacherSLevel parameter; when it is 0 nobody enters.
            int level_count = _school_info.TeacherInfo.SubjectLevelCount(conf.skill, ConfManager.Instance.SchoolParams["TeacherSLevel"]);
            if (level_count == 0)
            {
                return 0;
            }
            int result = 0;
            // Both rates are scaled by teachers per student and capped at total_weight, and the
            // weight that is picked is then applied to the student count. Example: 5 teachers, 20
            // students, up_rate 800 and down_rate 400 give up 200 and low 100; a roll of 150 with
            // total_weight 1000 yields 20*150/1000 = 3 after integer truncation.
            int up_count = level_count * ccalc.up_rate / count;
            int low_count = level_count * ccalc.down_rate / count;
            up_count = up_count > ccalc.total_weight ? ccalc.total_weight : up_count;
            low_count = low_count > ccalc.total_weight ? ccalc.total_weight : low_count;
            if (up_count == low_count)
            {
                result = (count * up_count) / ccalc.total_weight;
            }
            else
            {
                // Random excludes up_count; when low_count exceeds up_count the arguments arrive
                // in reverse order.
                result = (count * ConfManager.Instance.Random(low_count, up_count)) / ccalc.total_weight;
            }
            result = ccalc.max_count < result ? ccalc.max_count : result;
            // At or above half of max_count the result is re-rolled between max_count/2 and
            // max_count, where the +1 makes max_count reachable under Random's exclusive upper
            // bound; with max_count 10 any result from 5 up becomes a new value in 5..10.
            if (result >= ccalc.max_count / 2)
            {
                result = ConfManager.Instance.Random(ccalc.max_count / 2, ccalc.max_count + 1);
            }
            return result;
        }

        /// <summary>
        /// 判断是否获得校庆奖章
        /// </summary>
        public bool GenerateMedal(StudentMedal conf)
        {
            int skill_count = 0;

            // Only graduated classes count toward medals; current grades are ignored.
            foreach (var gpair in _his_grade_dict)
            {
                skill_count += gpair.Value.GetSkillCount((StudentSkill)conf.skill);
            }
            // Example: loop 10, two medals already earned and 25 skilled graduates leave 25-20 =
            // 5. That is below loop, so the medal is granted only when Random(0, total_weight)
            // rolls below 5.
            int count = _medal_data.GetCount(conf.id);
            // 减去已经获得的奖章数目
            skill_count -= count * conf.loop;
            // 不满足条件
            if (skill_count <= 0)
            {
                return false;
            }
            // 条件大于颁发条件
            if (skill_count >= conf.loop)
            {
                return true;
            }
            // 随机生成
            return skill_count > ConfManager.Instance.Random(0, conf.total_weight);
        }

        /// <summary>
        /// 生成大事记(选择一项大事记)
        /// </summary>
        public int GenerateStory(int skill, List<StudentStory> confs)
        {
            // Works on local copies of the skill count and _his_qualt, so the amounts used up by
            // existing stories are subtracted without changing the cached field.
            int skill_count = 0;
            int get_qualt = _his_qualt;
            int year = _school_info.TimeManager.CurrentYear;

            foreach (var gpair in _his_grade_dict)
            {
                skill_count += gpair.Value.GetSkillCount((StudentSkill)skill);
            }
            // 是否满足条件
            foreach (var conf in confs)
            {
                // 已经存在的大事记不满足条件
                if (_story_data.IsExist(conf.id))
                {
                    // Each story already earned uses up its skill_down and qualt_limit, so the
                    // remaining stories are checked against what is left. Example: 30 skilled
                    // graduates and one earned story with skill_down 10 leave 20 for the checks
                    // below.
                    skill_count -= conf.skill_down;
                    get_qualt -= conf.qualt_limit;
                }
            }

            List<StudentStory> targets = new List<StudentStory>();

            foreach (var conf in confs)
            {
                // A candidate needs its start year reached, both thresholds covered by what
                // remains, and must not exist yet.
                if (conf.start_year <= year && conf.skill_down <= skill_count && conf.qualt_limit <= get_qualt && !_story_data.IsExist(conf.id))
                {
                    targets.Add(conf);
                }
            }
            // -1 means no story; otherwise one candidate is chosen by a random index in
            // 0..Count-1.
            if (targets.Count == 0)
            {
                return -1;
            }
            // 获得这一项目大事记
            StudentStory tconf = targets[ConfManager.Instance.Random(0, targets.Count)];
            // 直接满足条件
            if (tconf.skill_up <= skill_count)
            {
                // Below skill_up the story is granted only if a roll in [0, skill_up) falls under
                // the surplus skill_count - skill_down; e.g. skill_up 40, skill_down 10 and
                // skill_count 20 grant it on rolls 0 to 9.
                return tconf.id;
            }
            // 概率满足条件
            return (ConfManager.Instance.Random(0, tconf.skill_up) < (skill_count - tconf.skill_down)) ? tconf.id : -1;
        }

        /// <summary>
        /// 获得捐赠款
        /// </summary>
        public int GenerateDonate()
        {
            // _his_qualt selects the first SchoolQualts band whose inclusive down_limit..up_limit
            // range contains it, and that band's wish_ratio scales GetMoney(1); with no matching
            // band the full amount is returned.
            int hqualt = _his_qualt;
            int money = _school_info.GetMoney(1);

            foreach (var conf in ConfManager.Instance.SchoolQualts)
            {
                if (hqualt >= conf.down_limit && hqualt <= conf.up_limit)
                {
                    // The product is taken in long so that a large amount times wish_ratio cannot
                    // overflow int before the division.
                    long result = money;

                    // Multiplies before dividing, so no remainder is dropped. Example: 1,250 at a
                    // ratio of 80 gives 1250*80/100 = 1000.
                    result = result * conf.wish_ratio / 100;
                    return (int)result;
                }
            }
            return money;
        }

        /// <summary>
        /// 计算高考分数
        /// </summary>
        public int CalcHtestScore()
        {
            // Counts grades whose HTestData.First is set across history and current grades, with
            // no year limit, then adds each admit level's count times its per_score.
            int count = GetTotalFirst();
            int result = count * ConfManager.Instance.SchoolParams["FirstScore"];

            foreach (var conf in ConfManager.Instance.StudentAdmits)
            {
                result += GetTotalAdmit(conf.level) * conf.per_score;
            }
            return result;
        }

        /// <summary>
        /// 计算层级化分数
        /// </summary>
        public int CalcCtestScore()
        {
            int result = 0;

            // Each contest id's total across history and current grades is weighted by its
            // configured score, with no year limit.
            foreach (var pair in ConfManager.Instance.StudentCtests)
            {
                result += GetTotalCtest(pair.Key) * pair.Value.score;
            }
            return result;
        }

        /// <summary>
        /// 计算大事记和奖章分数
        /// </summary>
        public int CalcNotableScore()
        {
            int result = 0;
            var pconf = ConfManager.Instance.PrestigeRadio2s[(int)PrestigeType.Notable];

            // Medals score once per medal earned, and each story scores once if it exists; unlike
            // CalcNotablePrestige the total has no cap.
            foreach (var pair in ConfManager.Instance.StudentMedals)
            {
                result += MedalData.GetCount(pair.Key) * pair.Value.score;
            }

            foreach (var pair in ConfManager.Instance.StudentStorys)
            {
                if (StoryData.IsExist(pair.Key))
                {
                    result += pair.Value.score;
                }
            }
            return result;
        }

        /// <summary>
        /// 计算高考声望值
        /// </summary>
        public int CalcHtestPrestige()
        {
            int result = 0;
            var pconf = ConfManager.Instance.PrestigeRadio2s[(int)PrestigeType.HighTest];

            // Only classes within pconf.year_limit years count. per_prestige is applied as a
            // percentage per level with integer division, so 3 admits at 50 give 150/100 = 1 and
            // the remainder is dropped.
            foreach (var conf in ConfManager.Instance.StudentAdmits)
            {
                result += GetTotalAdmit(conf.level, pconf.year_limit) * conf.per_prestige / 100;
            }

            int count = GetTotalFirst(pconf.year_limit);
            result += count * ConfManager.Instance.SchoolParams["FirstPrestige"];
            // 不能超过最高声望
            if (result > pconf.max)
            {
                result = pconf.max;
            }
            return result;
        }

        /// <summary>
        /// 计算层级化声望值
        /// </summary>
        public int CalcCtestPrestige()
        {
            int result = 0;
            var pconf = ConfManager.Instance.PrestigeRadio2s[(int)PrestigeType.Contest];

            // Each contest's count within the configured year window is weighted by its prestige
            // value, and the sum is then capped at pconf.max.
            foreach (var pair in ConfManager.Instance.StudentCtests)
            {
                result += GetTotalCtest(pair.Key, pconf.year_limit) * pair.Value.prestige;
            }
            // 不能超过最高声望
            if (result > pconf.max)
            {
                result = pconf.max;
            }
            return result;
        }

        /// <summary>
        /// 计算大事记和奖章声望值
        /// </summary>
        public int CalcNotablePrestige()
        {
            int result = 0;
            var pconf = ConfManager.Instance.PrestigeRadio2s[(int)PrestigeType.Notable];

            // Same sums as CalcNotableScore using the prestige fields, capped at pconf.max.
            foreach (var pair in ConfManager.Instance.StudentMedals)
            {
                result += MedalData.GetCount(pair.Key) * pair.Value.prestige;
            }

            foreach (var pair in ConfManager.Instance.StudentStorys)
            {
                if (StoryData.IsExist(pair.Key))
                {
                    result += pair.Value.prestige;
                }
            }
            // 不能超过最高声望
            if (result > pconf.max)
            {
                result = pconf.max;
            }
            return result;
        }

        /// <summary>
        /// 每天开始时，重置每天的信息
        /// </summary>
        public void ResetDayInfo()
        {
            // Resets every current grade, including grade 0 and grades past the exam.
            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                ginfo.ResetDayInfo();
            }
        }

        /// <summary>
        /// 重置情绪值(暑假不计算情绪值)
        /// </summary>
        public void ResetEmotion()
        {
            // Sets each current grade's emotion to 0, including grade 0 and grades past the exam.
            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                ginfo.SetEmotnPoint(0f);
            }
        }

        /// <summary>
        /// 情绪值下降(暑假前3天计算的情绪，需要降低)
        /// </summary>
        public void ReduceEmotion(int percent)
        {
            float value = 0f;

            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                value = ginfo.GetEmotnPoint();
                // Only positive emotion is scaled, so negative values are kept as they are.
                // Example: percent 30 turns 50 into 50*70/100 = 35.
                if (value > 0f)
                {
                    ginfo.SetEmotnPoint(value *  (100 - percent) / 100f);
                }
            }
        }

        /// <summary>
        /// 计算每天学习增量(杨心 0丁1丙2乙3甲 战略 战术)
        /// </summary>
        public void CalcStudyGrow()
        {
            float add = 0f;
            float study_grow = 0f;

            foreach (var pair in _cur_grade_dict)
            {
                // Skips grade 0 and any grade whose exam state is not None.
                if (pair.Key == 0 || pair.Value.HTestData.State != HTestState.None)
                {
                    continue;
                }
                add = 0f;
                // Each StudyTime effect is weighted by the base StudyGrow0R effect. The slots
                // after StudyTime0 also add their own bonus effect, read from the id offset by
                // 10000. Dividing by 700 scales the sum, e.g. a grow of 7 and a time effect of 100
                // add 7*100/700 = 1.
                study_grow = _school_info.GetEffect(pair.Key, (int)EffectType.StudyGrow0R);
                // The loop steps through every integer value from StudyTime0 to StudyTime9, so
                // every enum value in between is read as an effect id.
                for (EffectType etype = EffectType.StudyTime0; etype <= EffectType.StudyTime9; etype++)
                {
                    if (etype > EffectType.StudyTime0)
                    {
                        add += (study_grow + _school_info.GetEffect(pair.Key, (int)etype + 10000)) * _school_info.GetEffect(pair.Key, (int)etype) / 700f;
                    }
                    else
                    {
                        add += study_grow * _school_info.GetEffect(pair.Key, (int)etype) / 700f;
                    }
                }
                pair.Value.UpdStudyPoint(add, true);
            }
        }

        /// <summary>
        /// 计算每天专攻增量
        /// </summary>
        public void CalcSkillGrow()
        {
            int skill;
            float add = 0f;
            float skill_time = 0f;
            float skill_grow = 0f;

            foreach (KeyValuePair<int, GradeInfo> pair in _cur_grade_dict)
            {
                if (pair.Key == 0 || pair.Value.HTestData.State != HTestState.None)
                {
                    continue;
                }
                // SkillTime0 and SkillGrow0R apply to every skill: the shared time is added to
                // each skill's own time, and the shared growth is added to each skill's bonus read
                // at id+10000.
                skill_time = _school_info.GetEffect(pair.Key, (int)EffectType.SkillTime0);
                skill_grow = _school_info.GetEffect(pair.Key, (int)EffectType.SkillGrow0R);
                for (EffectType etype = EffectType.SkillTime1; etype <= EffectType.SkillTime15; etype++)
                {
                    // The skill id is the enum value modulo 100, so each of SkillTime1 to
                    // SkillTime15 maps to a skill by its last two decimal digits.
                    skill = (int)etype % 100;
                    add = (skill_grow + _school_info.GetEffect(pair.Key, (int)etype + 10000)) * (_school_info.GetEffect(pair.Key, (int)etype) + skill_time) / 700f;
                    pair.Value.UpdSkillPoint(skill, add);
                }
            }
        }

        /// <summary>
        /// 计算每天综合能力增量
        /// </summary>
        public void CalcQualtGrow()
        {
            foreach (KeyValuePair<int, GradeInfo> pair in _cur_grade_dict)
            {
                // Each grade that is not skipped gains its StudentQualt effect once per call.
                float add = _school_info.GetEffect(pair.Key, (int)EffectType.StudentQualt);
                if (pair.Key == 0 || pair.Value.HTestData.State != HTestState.None)
                {
                    continue;
                }
                pair.Value.UpdQualtPoint(add, true);
            }
        }

        /// <summary>
        /// 计算每天情绪值
        /// </summary>
        public void CalcEmotnGrow()
        {
            float point = 0f;
            float add = 0f;
            StudentGrade sgrade = null;

            foreach (KeyValuePair<int, GradeInfo> pair in _cur_grade_dict)
            {
                if (pair.Key == 0 || pair.Value.HTestData.State != HTestState.None)
                {
                    continue;
                }
                // Pressure is raised by the StudentPressR percentage, divided by 7 and compared
                // with the grade's press_point, and a tenth of the difference is added. Example:
                // pressure 70 at 0% gives 10, so against press_point 5 emotion rises by 0.5; below
                // press_point it falls.
                sgrade = ConfManager.Instance.StudentGrades[pair.Key];
                point = _school_info.GetEffect(pair.Key, (int)EffectType.StudentPress);
                point = (point * (1f + _school_info.GetEffect(pair.Key, (int)EffectType.StudentPressR) / 100f)) / 7f;
                add = (point - sgrade.press_point) / 10f;
                pair.Value.UpdEmotnPoint(add, true);
            }
        }

        /// <summary>
        /// 添加学生
        /// </summary>
        public bool AppendStudent(int grade, int level, StudentSkill skill, int count = 1)
        {
            // Zero or negative counts and unknown grades are rejected before GradeInfo is called,
            // and OnCountChange fires only when GradeInfo.AppendStudent reports success.
            if (count <= 0)
            {
                return false;
            }
            if (!_cur_grade_dict.ContainsKey(grade))
            {
                return false;
            }
            bool flag = _cur_grade_dict[grade].AppendStudent(level, skill, count);
            if (flag)
            {
                DoChangeEvent(OnCountChange, TotalCount1);
            }
            return flag;
        }

        /// <summary>
        /// 删除学生
        /// </summary>
        public bool RemoveStudent(int grade, int level, StudentSkill skill, int count = 1)
        {
            // Same checks and event rule as AppendStudent.
            if (count <= 0)
            {
                return false;
            }
            if (!_cur_grade_dict.ContainsKey(grade))
            {
                return false;
            }
            bool flag = _cur_grade_dict[grade].RemoveStudent(level, skill, count);
            if (flag)
            {
                DoChangeEvent(OnCountChange, TotalCount1);
            }
            return flag;
        }

        /// <summary>
        /// 转换专攻
        /// </summary>
        public bool ChangeStudent(int grade, int level, StudentSkill src_skill, StudentSkill tar_skill, int count = 1)
        {
            // Also rejects a move to the same skill. Unlike AppendStudent and RemoveStudent it
            // raises no OnCountChange.
            if (count <= 0 || src_skill == tar_skill)
            {
                return false;
            }
            if (!_cur_grade_dict.ContainsKey(grade))
            {
                return false;
            }
            return _cur_grade_dict[grade].ChangeStudent(level, src_skill, tar_skill, count);
        }

        /// <summary>
        /// 参加过高考的总数
        /// </summary>
        public int GetTotalFirst(int year_limit = -1)
        {
            // year_limit applies only to history: a class is skipped when CurrentYear minus its
            // GradeIndex exceeds year_limit, e.g. year 10, GradeIndex 5 and limit 3 skip it since
            // 5 > 3. A negative limit keeps all classes, and current grades are always counted.
            int result = 0;
            int year = _school_info.TimeManager.CurrentYear;

            foreach (GradeInfo ginfo in _his_grade_dict.Values)
            {
                if (year_limit >= 0 && year_limit < (year - ginfo.GradeIndex))
                {
                    continue;
                }
                if (ginfo.HTestData.First)
                {
                    result++;
                }
            }
            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                if (ginfo.HTestData.First)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// 获得高考重点本科的总数
        /// </summary>
        public int GetTotalUniv(int id, int year_limit = -1)
        {
            // Sums the count stored for university id in each UnivDict, with the same year filter
            // on history as GetTotalFirst.
            int result = 0;
            int year = _school_info.TimeManager.CurrentYear;

            foreach (GradeInfo ginfo in _his_grade_dict.Values)
            {
                if (year_limit >= 0 && year_limit < (year - ginfo.GradeIndex))
                {
                    continue;
                }
                if (ginfo.HTestData.UnivDict.ContainsKey(id))
                {
                    result += ginfo.HTestData.UnivDict[id];
                }
            }
            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                if (ginfo.HTestData.UnivDict.ContainsKey(id))
                {
                    result += ginfo.HTestData.UnivDict[id];
                }
            }
            return result;
        }

        /// <summary>
        /// 获得高考升学到某一等级的人数
        /// </summary>
        public int GetTotalAdmit(int level, int year_limit = -1)
        {
            // Same pattern as GetTotalUniv, over AdmitDict keyed by level.
            int result = 0;
            int year = _school_info.TimeManager.CurrentYear;

            foreach (GradeInfo ginfo in _his_grade_dict.Values)
            {
                if (year_limit >= 0 && year_limit < (year - ginfo.GradeIndex))
                {
                    continue;
                }
                if (ginfo.HTestData.AdmitDict.ContainsKey(level))
                {
                    result += ginfo.HTestData.AdmitDict[level];
                }
            }
            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                if (ginfo.HTestData.AdmitDict.ContainsKey(level))
                {
                    result += ginfo.HTestData.AdmitDict[level];
                }
            }
            return result;
        }

        /// <summary>
        /// 获得某类层级化比赛的总数
        /// </summary>
        public int GetTotalCtest(int id, int year_limit = -1)
        {
            // Same pattern, using CTestData.GetCount for contest id.
            int result = 0;
            int year = _school_info.TimeManager.CurrentYear;

            foreach (var ginfo in _his_grade_dict.Values)
            {
                if (year_limit >= 0 && year_limit < (year - ginfo.GradeIndex))
                {
                    continue;
                }
                result += ginfo.CTestData.GetCount(id);
            }
            foreach (GradeInfo ginfo in _cur_grade_dict.Values)
            {
                result += ginfo.CTestData.GetCount(id);
            }
            return result;
        }

        /// <summary>
        /// 计算历史综合能力
        /// </summary>
        protected int GetHisQualt()
        {
            // Each graduated class adds its quality points plus, for each university in UnivDict,
            // that university's quality_limit times the stored count, and the float total is
            // truncated. Example: 120.7 points and 2 admits at quality_limit 30 give (int)180.7 =
            // 180.
            float result = 0f;

            foreach (var ginfo in _his_grade_dict.Values)
            {
                result += ginfo.GetQualtPoint();
                foreach (var pair in ginfo.HTestData.UnivDict)
                {
                    result += ConfManager.Instance.StudentUnivs[pair.Key].quality_limit * pair.Value;
                }
            }
            return (int)result;
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
            // Clears the grades and the cached history quality but not medal or story data; each
            // Init overload initialises those separately.
            _his_qualt = 0;
            _cur_grade_dict.Clear();
            _his_grade_dict.Clear();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            Reset();
            _medal_data.Init();
            _story_data.Init();
        }

        /// <summary>
        /// 初始化，传入hashtable
        /// </summary>
        public override void Init(Hashtable table)
        {
            // A null table leaves the grades empty after Reset and returns before medal and story
            // data are touched.
            Reset();
            if (table == null)
            {
                return;
            }
            _medal_data.Init(table["medal"] as Hashtable);
            _story_data.Init(table["story"] as Hashtable);
            if (table.ContainsKey("curdict"))
            {
                GradeInfo ginfo;

                foreach (DictionaryEntry entry in table["curdict"] as Hashtable)
                {
                    ginfo = new GradeInfo(_school_info);
                    ginfo.Init(entry.Value as Hashtable);
                    // Keys come back as strings because Pack writes them with ToString, so they
                    // are parsed back to grade numbers.
                    _cur_grade_dict[int.Parse(entry.Key.ToString())] = ginfo;
                }
            }
            if (table.ContainsKey("hisdict"))
            {
                GradeInfo ginfo;

                foreach (var info in table["hisdict"] as ArrayList)
                {
                    ginfo = new GradeInfo(_school_info);
                    ginfo.Init(info as Hashtable);
                    // History is saved as a list, so each class is re-keyed by the GradeIndex
                    // restored from its own data.
                    _his_grade_dict[ginfo.GradeIndex] = ginfo;
                }
            }
            // _his_qualt is not saved; it is rebuilt from the loaded history.
            _his_qualt = GetHisQualt();
        }

        /// <summary>
        /// 封包成hashtable
        /// </summary>
        public override Hashtable Pack()
        {
            ArrayList alist = new ArrayList();
            Hashtable cdict = new Hashtable();
            Hashtable result = new Hashtable();

            result["medal"] = _medal_data.Pack();
            result["story"] = _story_data.Pack();
            foreach (var info in _cur_grade_dict)
            {
                // Current grades keep their keys as strings, and history goes into a list because
                // Init(Hashtable) re-keys it by GradeIndex.
                cdict[info.Key.ToString()] = info.Value.Pack();
            }
            foreach (var info in _his_grade_dict.Values)
            {
                alist.Add(info.Pack());
            }
            result["curdict"] = cdict;
            result["hisdict"] = alist;
            return result;
        }
    }
}
