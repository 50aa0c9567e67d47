/*
 * Holds one grade's students and their simulated progress: head counts by level and skill,
 * accumulated study, moral and mood points, and the results of monthly tests and the year-end
 * exam. Daily gains come in through the Upd* methods, and UpdStudyPoint spreads one raw study
 * value over every configured level. The GenerateScore overloads turn accumulated study and mood
 * into random per-student scores, which are bucketed and ranked. GenerateUniv then turns the
 * year-end admission counts into university placements. Init or Init(table) must run first,
 * because Reset seeds the dictionary keys the other methods index directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
    public class GradeInfo : CommonInfo
    {
        private int _grade_index;                   // 年级
        private ScoreData _score_data;              // 分数预存数据，当前阶段月考预存, 最后实际计算，比如玩家暂停或者快进会造成分数误差
        private HTestData _htest_data;              // 高考
        private CTestData _ctest_data;              // 中考
        /// <summary>
        /// Level buckets are created on demand by AppendStudent and UpgradeStudent, so a level with
        /// no students may have no entry. The count helpers return 0 for such a level.
        /// </summary>
        private Dictionary<int, StudentData> _level_dict;   // key :level student data

        private float _qualt_point;                 // 德育分数
        private float _emotn_point;                 // 心情值
        
        private float _day_study;                   // 学习力的每日增加值
        private float _day_qualt;                   // 德育分的每日增加值
        private float _day_emotn;                   // 心情值的每日增加值
        
        /// <summary>
        /// Per-student accumulated study for each level, after that level's rate and balance are
        /// applied. GenerateScore chooses score bands from it.
        /// </summary>
        private Dictionary<int, float> _all_study_dict;   // 学习力的累计值, key level
        /// <summary>
        /// Holds the same per-level gain multiplied by the level's head count. UseStudyPoint
        /// reduces it.
        /// </summary>
        private Dictionary<int, float> _use_study_dict;   // 学习力达到考试要求之后的累计完，还没有计算分数的学习力的累计值, key level
        /// <summary>
        /// Keys are seeded from the skill configuration in Reset.
        /// </summary>
        private Dictionary<int, float> _skill_dict;       // 特长的累加速度  key skill

        /// <summary>
        /// Sets every number to zero and creates empty containers. No dictionary keys exist until
        /// Init runs.
        /// </summary>
        public GradeInfo(SchoolInfo school) : base(school)
        {
            _day_study = 0;
            _day_qualt = 0;
            _day_emotn = 0;
            _qualt_point = 0;
            _emotn_point = 0;
            
            _grade_index = 0;
            
            _score_data = new ScoreData();
            _htest_data = new HTestData();
            _ctest_data = new CTestData();

            _all_study_dict = new Dictionary<int, float>();
            _use_study_dict = new Dictionary<int, float>();
            _skill_dict = new Dictionary<int, float>();
            
            _level_dict = new Dictionary<int, StudentData>();
        }

        /// <summary>
        /// Works like the default constructor but sets the grade index. The daily fields keep their
        /// zero defaults.
        /// </summary>
        public GradeInfo(SchoolInfo school, int index) : base(school)
        {
            _qualt_point = 0;
            _emotn_point = 0;
            
            _grade_index = index;
            
            _score_data = new ScoreData();
            _htest_data = new HTestData();
            _ctest_data = new CTestData();
            
            _all_study_dict = new Dictionary<int, float>();
            _use_study_dict = new Dictionary<int, float>();
            _skill_dict = new Dictionary<int, float>();
            
            _level_dict = new Dictionary<int, StudentData>();
        }

        public int GradeIndex
        {
            get { return _grade_index; }
        }

        /// <summary>
        /// Sums the head count of every level bucket, giving 0 when there are none.
        /// </summary>
        public int TotalCount
        {
            get
            {
                int count = 0;
                foreach (var data in _level_dict.Values)
                {
                    count += data.Count;
                }
                return count;
            }
        }

        public ScoreData ScoreData
        {
            get { return _score_data; }
        }
        
        public HTestData HTestData
        {
            get { return _htest_data; }
        }

        public CTestData CTestData
        {
            get { return _ctest_data; }
        }

        public Dictionary<int, StudentData> LevelDict
        {
            get { return _level_dict; }
        }

        public float DayStudy
        {
            get { return _day_study; }
        }

        public float DayQualt
        {
            get { return _day_qualt; }
        }

        public float DayEmotn
        {
            get { return _day_emotn; }
        }

        public float GetQualtPoint()
        {
            return _qualt_point;
        }

        public void SetQualtPoint(float value)
        {
            _qualt_point = value;
        }

        /// <summary>
        /// Adds value to the running moral points. With is_day it also records value as today's
        /// gain, replacing any earlier gain recorded that day rather than adding to it.
        /// </summary>
        public void UpdQualtPoint(float value, bool is_day = true)
        {
            if (is_day)
            {
                _day_qualt = value;
            }
            _qualt_point += value;
        }
        
        public float GetEmotnPoint()
        {
            return _emotn_point;
        }

        public void SetEmotnPoint(float value)
        {
            _emotn_point = value;
        }

        /// <summary>
        /// Follows the same pattern as UpdQualtPoint, for mood.
        /// </summary>
        public void UpdEmotnPoint(float value, bool is_day = true)
        {
            if (is_day)
            {
                _day_emotn = value;
            }
            _emotn_point += value;
        }

        /// <summary>
        /// The study getters and UseStudyPoint index the dictionaries directly, so a level that
        /// Reset did not seed from the level configuration throws KeyNotFoundException.
        /// </summary>
        public float GetTotalStudy(int level)
        {
            return _all_study_dict[level];
        }

        public float GetUnuseStudy(int level)
        {
            return _use_study_dict[level];
        }

        public void UseStudyPoint(int level, float value)
        {
            _use_study_dict[level] -= value;
        }

        /// <summary>
        /// Records the raw value as today's gain. For each configured level it then converts the
        /// value with that level's rate and balance and adds the result to both accumulators.
        /// </summary>
        public void UpdStudyPoint(float value, bool is_day = true)
        {
            if (is_day)
            {
                _day_study = value;
            }
            float v = 0;
            foreach (StudentLevel conf in ConfManager.Instance.StudentLevels.Values)
            {
                // 通关基础乘成倍数-乘成常数
                v = value * conf.study_rate / 100 - conf.study_balance;
                // Example: value 10, study_rate 150 and study_balance 2 give v = 10 * 150 / 100 -
                // 2 = 13. A level with 40 students then adds 13 to its total and 520 to its unused
                // pool; a level with no bucket adds 0 to the unused pool.
                _all_study_dict[conf.level] += v;
                _use_study_dict[conf.level] += v * GetLevelCount(conf.level);
            }
        }

        public float GetSkillPoint(int id)
        {
            return _skill_dict[id];
        }

        public void SetSkillPoint(int id, float value)
        {
            _skill_dict[id] = value;
        }

        /// <summary>
        /// += on a skill id that Reset did not seed throws.
        /// </summary>
        public void UpdSkillPoint(int id, float value)
        {
            _skill_dict[id] += value;
        }

        /// <summary>
        /// Clears only today's gains; the running totals stay.
        /// </summary>
        public void ResetDayInfo()
        {
            _day_study = 0;
            _day_qualt = 0;
            _day_emotn = 0;
        }

        public int GetLevelCount(int level)
        {
            if (!_level_dict.ContainsKey(level))
            {
                return 0;
            }
            return _level_dict[level].Count;
        }

        /// <summary>
        /// Sums the students with this skill across all level buckets.
        /// </summary>
        public int GetSkillCount(StudentSkill skill)
        {
            int count = 0;
            foreach (StudentData data in _level_dict.Values)
            {
                count += data.GetStudent(skill);
            }
            return count;
        }

        public int GetLevelSkill(int level, StudentSkill skill)
        {
            if (!_level_dict.ContainsKey(level))
            {
                return 0;
            }

            return _level_dict[level].GetStudent(skill);
        }

        public int GetChoseCount(int level, StudentSkill skill)
        {
            if (!_level_dict.ContainsKey(level))
            {
                return 0;
            }

            return _level_dict[level].GetStudent(skill);
        }

        /// <summary>
        /// A non-positive count is rejected before any bucket is created. Otherwise the result is
        /// what StudentData.AppendStudent reports.
        /// </summary>
        public bool AppendStudent(int level, StudentSkill skill, int count = 1)
        {
            if (count <= 0)
            {
                return false;
            }

            if (!_level_dict.ContainsKey(level))
            {
                _level_dict[level] = new StudentData(level);
            }

            return _level_dict[level].AppendStudent(skill, count);
        }

        /// <summary>
        /// Unlike AppendStudent, a missing level bucket counts as failure and is not created.
        /// </summary>
        public bool RemoveStudent(int level, StudentSkill skill, int count = 1)
        {
            if (count <= 0)
            {
                return false;
            }

            if (!_level_dict.ContainsKey(level))
            {
                return false;
            }

            return _level_dict[level].RemoveStudent(skill, count);
        }

        /// <summary>
        /// Moves count students of one skill from level to next_level. Removal runs first, and the
        /// target bucket is only created once it succeeds, so a failed removal leaves both levels
        /// untouched.
        /// </summary>
        public bool UpgradeStudent(int level, int next_level, StudentSkill skill, int count = 1)
        {
            if (count <= 0)
            {
                return false;
            }

            if (!_level_dict.ContainsKey(level))
            {
                return false;
            }

            if (!_level_dict[level].RemoveStudent(skill, count))
            {
                return false;
            }

            if (!_level_dict.ContainsKey(next_level))
            {
                _level_dict[next_level] = new StudentData(next_level);
            }

            return _level_dict[next_level].AppendStudent(skill, count);
        }

        /// <summary>
        /// Identical source and target skills are rejected, as is a non-positive count.
        /// </summary>
        public bool ChangeStudent(int level, StudentSkill src_skill, StudentSkill tar_skill, int count = 1)
        {
            if (count <= 0 || src_skill == tar_skill)
            {
                return false;
            }

            if (!_level_dict.ContainsKey(level))
            {
                return false;
            }

            return _level_dict[level].ChangeStudent(src_skill, tar_skill, count);
        }
        
        /// <summary>
        /// Marks the year-end exam as running; HighTestEnd marks it as over.
        /// </summary>
        public void HighTestBegin()
        {
            _htest_data.State = HTestState.In;
        }

        public void HighTestEnd()
        {
            _htest_data.State = HTestState.Over;
        }

        /// <summary>
        /// Places the students counted in AdmitDict, as filled by GenerateScore(int year), into
        /// universities by weighted random choice, spending moral points on each placement.
        /// </summary>
        public bool GenerateUniv()
        {
            // Every configured university starts at zero placements, so earlier results are
            // overwritten.
            foreach (StudentUniv univ in ConfManager.Instance.StudentUnivs.Values)
            {
                _htest_data.UnivDict[univ.id] = 0;
            }
            
            bool result = false;
            // 计算所有学校的升学率
            int sum = 0;
            int roll;
            List<StudentUniv> list = new List<StudentUniv>();
            // Each admission level that has a university list places its admitted students one at
            // a time.
            foreach (KeyValuePair<int, int> kv in _htest_data.AdmitDict)
            {
                if (ConfManager.Instance.StudentUniv2s.ContainsKey(kv.Key))
                {
                    for (int i = 0; i < kv.Value; i++)
                    {
                        sum = 0;
                        list.Clear();
                        // Only universities whose quality_limit is within the current moral points
                        // are eligible. Each placement deducts its quality_limit, so later
                        // students may face a shorter list or none.
                        foreach (StudentUniv univ in ConfManager.Instance.StudentUniv2s[kv.Key])
                        {
                            if (univ.quality_limit <= _qualt_point)
                            {
                                list.Add(univ);
                                sum += univ.weight;
                            }
                        }
                        if (sum > 0)
                        {
                            // 随机本科升学
                            roll = ConfManager.Instance.Random(0, sum);
                            // Weighted pick: roll lies in [0, sum), and each university takes a
                            // slice as wide as its weight. With weights 3 and 1 (sum 4), rolls 0
                            // to 2 pick the first and roll 3 picks the second.
                            foreach (StudentUniv univ in list)
                            {
                                if (roll < univ.weight)
                                {
                                    _htest_data.UnivDict[univ.id]++;
                                    _qualt_point -= univ.quality_limit;
                                    result = true;
                                    break;
                                }

                                roll -= univ.weight;
                            }
                        }
                    }
                }
            }
            // Returns true if at least one student was placed, and false when nobody was,
            // including when AdmitDict is empty.
            return result;
        }
        
        /// <summary>
        /// Year-end exam for the given year. It fills the score buckets, the admission counts and
        /// the top-ten rank, rolls for a top scorer, and then has the school recalculate prestige.
        /// </summary>
        public void GenerateScore(int year)
        {
            _htest_data.Set(year);
            
            int score;
            
            // 心情值带来的加成
            int down = 0;
            int up = 0;
            // Looks up the grade-3 mood row by the current mood points. If no row matches, both
            // adjustments stay 0.
            StudentEmotn emotnConf = GetEmotnConf(3);
            if (emotnConf != null)
            {
                up = emotnConf.up_change;
                down = emotnConf.down_change;
            }
            
            
            // Buckets and admission counts are zeroed before counting, so a rerun replaces the
            // previous figures.
            foreach (StudentScore scoreConf in ConfManager.Instance.StudentScores)
            {
                _htest_data.ScoreDict[scoreConf.id] = 0;
            }

            foreach (StudentAdmit admit in ConfManager.Instance.StudentAdmits)
            {
                _htest_data.AdmitDict[admit.level] = 0;
            }
            
            // all students generate score
            ScoreRandom randomConf;
            int diff = 0;
            int minScore, maxScore;
            foreach (StudentData studentData in _level_dict.Values)
            {
                // The score band is chosen by the level's total accumulated study, truncated to
                // int.
                randomConf = GetScoreConf(studentData.Level, (int)_all_study_dict[studentData.Level]);
                diff = randomConf.score_up - randomConf.score_down;
                // Mood shifts each end of the band by a percentage of its width, using integer
                // division. A band of 400 to 500 with down_change -10 and up_change 5 becomes 390
                // to 505.
                minScore = randomConf.score_down + diff * down / 100;
                maxScore = randomConf.score_up + diff * up / 100;
                for (int i = 0; i < studentData.Count; i++)
                {
                    // Random excludes its upper bound, so it is passed as max+1 for maxScore
                    // itself to be drawn.
                    score = ConfManager.Instance.Random(minScore,  maxScore + 1);
                    // 粗略分数分布
                    foreach (StudentScore conf in ConfManager.Instance.StudentScores)
                    {
                        // A score goes only into the first bucket whose inclusive range holds it.
                        // A score outside every range is not counted.
                        if (score >= conf.down && score <= conf.up)
                        {
                            _htest_data.ScoreDict[conf.id]++;
                            break;
                        }
                    }
                    
                    // 录取分数分布
                    foreach (StudentAdmit conf in ConfManager.Instance.StudentAdmits)
                    {
                        // The admission levels use the same first-match rule.
                        if (score >= conf.score_down && score <= conf.score_up)
                        {
                            _htest_data.AdmitDict[conf.level]++;
                            break;
                        }
                    }
                    GenerateRank(_htest_data.ScoreRank, score);
                }
            }
            
            // 神人几率
            if (_htest_data.ScoreRank.Count > 0)
            {
                // ScoreRank is kept sorted from high to low, so index 0 holds the best score.
                int high = _htest_data.ScoreRank[0];
                foreach (StudentFirst conf in ConfManager.Instance.StudentFirsts)
                {
                    // The first row whose range holds the top score decides the outcome. Random(0,
                    // 100) < rate gives a rate-percent chance of setting First; if no row matches,
                    // First is left unchanged.
                    if (high >= conf.score_down && high <= conf.score_up)
                    {
                        if (ConfManager.Instance.Random(0, 100) < conf.rate)
                        {
                            _htest_data.First = true;
                        }
                        break;
                    }
                }
            }
            _school_info.CalcPrestige();
        }

        /// <summary>
        /// Monthly test: id selects the test row, and grade selects the grade and mood rows. Unlike
        /// the year-end version, it keeps no admission counts.
        /// </summary>
        public void GenerateScore(int id, int year, int grade)
        {
            int score;

            // 心情值带来的加成
            int down = 0;
            int up = 0;
            
            _score_data.Set(id, year);
            
            StudentEmotn emotnConf = GetEmotnConf(grade);
            if (emotnConf != null)
            {
                up = emotnConf.up_change;
                down = emotnConf.down_change;
            }
            
            foreach (StudentScore scoreConf in ConfManager.Instance.StudentScores)
            {
                _score_data.ScoreDict[scoreConf.id] = 0;
            }
            
            // all students generate score
            ScoreRandom randomConf;
            int diff = 0;
            int minScore, maxScore;
            StudentTest testConf = ConfManager.Instance.StudentTests[id];
            StudentGrade gradeConf = ConfManager.Instance.StudentGrades[grade];
            float value = 0;
            foreach (StudentData studentData in _level_dict.Values)
            {
                // Projects study to the end of the grade: accumulated / (start_day + grade_day) *
                // total_day. For example, 300 with start_day 30, grade_day 60 and total_day 270
                // gives 300 / 90 * 270 = 900, so the band is chosen as if the current pace held
                // for the whole grade.
                value = _all_study_dict[studentData.Level] / (gradeConf.start_day + testConf.grade_day) * gradeConf.total_day;
                randomConf = GetScoreConf(studentData.Level, (int)value);
                diff = randomConf.score_up - randomConf.score_down;
                minScore = randomConf.score_down + diff * down / 100;
                maxScore = randomConf.score_up + diff * up / 100;
                for (int i = 0; i < studentData.Count; i++)
                {
                    // Passes maxScore + 1 for the same reason as in the year-end version.
                    score = ConfManager.Instance.Random(minScore,  maxScore + 1);

                    // 粗略分数分布
                    foreach (StudentScore conf in ConfManager.Instance.StudentScores)
                    {
                        if (score >= conf.down && score <= conf.up)
                        {
                            _score_data.ScoreDict[conf.id]++;
                            break;
                        }
                    }
                    GenerateRank(_score_data.ScoreRank, score);
                }
            }
        }

        /// <summary>
        /// Inserts score into a list kept sorted from high to low and capped at ten entries.
        /// </summary>
        private void GenerateRank(List<int> list, int score)
        {
            int index = 0;
            // A short list grows by one, and the scan starts at the last entry that was already
            // there.
            if (list.Count < 10)
            {
                list.Add(score);
                index = list.Count - 2;
            }
            else
            {
                index = list.Count - 1;
                // If the list is full and its lowest entry is at least score, nothing changes.
                // Otherwise the shift below pushes the lowest entry out.
                if (list[index] >= score)
                {
                    return;
                }
            }

            int last = score;
            int now;
            // Finds the lowest entry that is at least score and shifts everything after it down
            // one slot, so score lands right after that entry and ties go after existing scores.
            // With [90, 80, 70] and 85, the append gives [90, 80, 70, 85]; the scan stops at 90,
            // and the shift yields [90, 85, 80, 70].
            for (; index >= 0; index--)
            {
                if (list[index] >= score)
                {
                    index++;
                    for (; index < list.Count; index++)
                    {
                        now = list[index];
                        list[index] = last;
                        last = now;
                    }
                    return;
                }
            }
            
            // No entry is at least score, so it goes in at the top and every entry shifts down.
            index = 0;
            for (; index < list.Count; index++)
            {
                now = list[index];
                list[index] = last;
                last = now;
            }
        }

        /// <summary>
        /// Returns the first row for the grade whose inclusive range holds the truncated mood
        /// points, or null.
        /// </summary>
        private StudentEmotn GetEmotnConf(int grade)
        {
            int point = (int) _emotn_point;
            foreach (StudentEmotn conf in ConfManager.Instance.StudentEmotns[grade])
            {
                if (conf.down_limit <= point && conf.up_limit >= point)
                {
                    return conf;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same first-match lookup over the level's score bands, keyed by study value, and
        /// returns null if none matches.
        /// </summary>
        private ScoreRandom GetScoreConf(int level, int value)
        {
            foreach (ScoreRandom conf in ConfManager.Instance.ScoreRandoms[level])
            {
                if (conf.study_down <= value && conf.study_up >= value)
                {
                    return conf;
                }
            }
            return null;
        }

        protected override void DayHandle()
        {
        }

        /// <summary>
        /// Zeros all points and empties every dictionary, including the student buckets. It then
        /// seeds a zero entry for each configured level and skill. The grade index and the three
        /// test records are left as they are.
        /// </summary>
        private void Reset()
        {
            _day_study = 0;
            _day_qualt = 0;
            _day_emotn = 0;
            _qualt_point = 0;
            _emotn_point = 0;
            
            _all_study_dict.Clear();
            _use_study_dict.Clear();
            _skill_dict.Clear();
            _level_dict.Clear();
            
            foreach (StudentLevel conf in ConfManager.Instance.StudentLevels.Values)
            {
                _all_study_dict[conf.level] = 0;
                _use_study_dict[conf.level] = 0;
            }

            foreach (StudentSkinfo conf in ConfManager.Instance.StudentSkinfos.Values)
            {
                _skill_dict[conf.id] = 0;
            }
        }

        public override void Init()
        {
            Reset();
            _score_data.Init();
            _htest_data.Init();
            _ctest_data.Init();
        }

        /// <summary>
        /// Reset runs first, so any key missing from table keeps its reset value. A null table
        /// yields a reset grade that keeps its current index.
        /// </summary>
        public override void Init(Hashtable table)
        {
            Reset();

            if (table == null)
            {
                return;
            }
            // Values are parsed from their string form, so numbers stored as int or float both
            // load.
            _grade_index = table.ContainsKey("index") ? int.Parse(table["index"].ToString()) : _grade_index;
            
            _qualt_point = table.ContainsKey("qualt") ? float.Parse(table["qualt"].ToString()) : _qualt_point;
            _emotn_point = table.ContainsKey("emotn") ? float.Parse(table["emotn"].ToString()) : _emotn_point;
            
            _day_study = table.ContainsKey("day_study") ? float.Parse(table["day_study"].ToString()) : _day_study;
            _day_qualt = table.ContainsKey("day_qualt") ? float.Parse(table["day_qualt"].ToString()) : _day_qualt;
            _day_emotn = table.ContainsKey("day_emotn") ? float.Parse(table["day_emotn"].ToString()) : _day_emotn;
            
            _score_data.Init(table["score"] as Hashtable);
            _htest_data.Init(table["htest"] as Hashtable);
            _ctest_data.Init(table["ctest"] as Hashtable);
            
            if (table.ContainsKey("leveldict"))
            {
                StudentData stu;
                foreach (object item in table["leveldict"] as ArrayList)
                {
                    stu = new StudentData();
                    stu.Init(item as Hashtable);
                    // Each bucket is keyed by the level read into its own StudentData.
                    _level_dict[stu.Level] = stu;
                }
            }

            if (table.ContainsKey("all_study"))
            {
                // Decoded entries are added on top of the keys Reset seeded.
                HashCodeTool.Decode(table["all_study"] as Hashtable, _all_study_dict);
            }

            if (table.ContainsKey("use_study"))
            {
                HashCodeTool.Decode(table["use_study"] as Hashtable, _use_study_dict);
            }
            
            if (table.ContainsKey("skill"))
            {
                HashCodeTool.Decode(table["skill"] as Hashtable, _skill_dict);
            }

            // Moral points are clamped at 0 when loading.
            if (_qualt_point < 0)
            {
                _qualt_point = 0;
            }
        }

        /// <summary>
        /// Writes the keys that Init(table) reads back, with the student buckets stored as a list
        /// of their packed tables.
        /// </summary>
        public override Hashtable Pack()
        {
            ArrayList list = new ArrayList();
            Hashtable table = new Hashtable();
            
            table["index"] = _grade_index;
            
            table["qualt"] = _qualt_point;
            table["emotn"] = _emotn_point;
            
            table["day_study"] = _day_study;
            table["day_qualt"] = _day_qualt;
            table["day_emotn"] = _day_emotn;
            
            table["score"] = _score_data.Pack();
            table["htest"] = _htest_data.Pack();
            table["ctest"] = _ctest_data.Pack();

            foreach (StudentData item in _level_dict.Values)
            {
                list.Add(item.Pack());
            }
            table["leveldict"] = list;
            
            table["all_study"] = HashCodeTool.Encode(_all_study_dict);
            table["use_study"] = HashCodeTool.Encode(_use_study_dict);
            table["skill"] = HashCodeTool.Encode(_skill_dict);
            
            return table;
        }
    }
}
