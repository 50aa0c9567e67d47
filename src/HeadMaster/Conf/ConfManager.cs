/*
 * Holds every game configuration table in one shared object and offers lookups, random helpers and
 * an enrollment calculation over those tables. The private constructor only creates empty
 * collections. Init must be called once to fill them. It loads JSON text assets from Unity's
 * Resources folder under Config/, decodes each into an array of rows, and wraps every row in its
 * row class. Each loader either appends rows to a list in file order or indexes them in one or
 * more dictionaries by key fields, where a later row with the same key replaces an earlier one.
 * The query methods read only the filled collections, so before Init they see empty tables.
 */
using System.Collections;
using System.Collections.Generic;

#region Help Class
namespace HeadMaster.Conf
{
    /// <summary>
    /// Every public collection is a mutable field shared by all callers through Instance. Fields
    /// whose names end in 2s are second indexes over the same row objects, built by the same loader
    /// as their partner table, so a change to a row through one index is visible through the other.
    /// </summary>
    public class ConfManager
    {
        /// <summary>
        /// Set on the first read of Instance and never reset, so every caller works with the
        /// collections filled by the same Init call.
        /// </summary>
        private static ConfManager _instance;
        //#回车提示
        public List<PromptMsg> PromptMsgs;
        /// <summary>
        /// Maps each prompt_key row's key text to its value text. Both are converted with ToString,
        /// so numeric JSON values arrive here as strings.
        /// </summary>
        public Dictionary<string, string> PromptKeys;
        /// <summary>
        /// Indexed by each row's key, so two prompt_info rows with the same key leave only the
        /// later one.
        /// </summary>
        public Dictionary<string, PromptInfo> PromptInfos;
        //#教师初始化
        public List<TeacherInit> TeacherInits;
        //#硬件初始化
        public List<HardwareInit> HardwareInits;
        //#触发点固定
        public List<TriggerFixed> TriggerFixeds;
        //#触发点获取
        public List<TriggerPoint> TriggerPoints;
        //#员工随机
        public List<Employ1Random> Employ1Randoms;
        //#员工随机2
        public List<Employ2Random> Employ2Randoms;
        //#分数随机
        public Dictionary<int, List<ScoreRandom>> ScoreRandoms;
        //#招生花费
        public Dictionary<int, List<EnrollSpend>> EnrollSpends;
        //#招生随机
        public Dictionary<int, List<EnrollRandom>> EnrollRandoms;
        //#招生收费
        public Dictionary<int, List<EnrollCharge>> EnrollCharges;
        //#招生转换
        public Dictionary<int, EnrollTrans> EnrollTranss;
        //#学校选址
        public Dictionary<int, int> SchoolAreas;
        //#学校参数
        public Dictionary<string, int> SchoolParams;
        //#学校规模
        public Dictionary<int, SchoolLevel> SchoolLevels;
        //#学校规策
        public Dictionary<int, Dictionary<int, SchoolPolicy>> SchoolPolicys;
        /// <summary>
        /// Flat index of the same SchoolPolicy objects by id alone. If two kinds reuse an id, this
        /// map keeps only the row loaded last, while SchoolPolicys still holds both under their
        /// kinds.
        /// </summary>
        public Dictionary<int, SchoolPolicy> SchoolPolicy2s;
        //#学校集团
        public Dictionary<int, SchoolCorpor> SchoolCorpors;
        //#学校资助
        public Dictionary<int, Dictionary<int, SchoolSponsor>> SchoolSponsors;
        //#学校奖项
        public List<SchoolQualt> SchoolQualts;
        //#学校月份
        public Dictionary<int, SchoolMonth> SchoolMonths;
        //#学校声望
        public List<SchoolRepute> SchoolReputes;
        //#学校活动
        public Dictionary<int, SchoolActive> SchoolActives;
        //#学校资金
        public Dictionary<int, Dictionary<int, SchoolMoney>> SchoolMoneys;
        //#学校贷款
        public List<SchoolLoan> SchoolLoans;
        //#教师等级
        public Dictionary<int, TeacherLevel> TeacherLevels;
        //#教师科目
        public Dictionary<int, TeachSubject> TeachSubjects;
        //#弹出提示信息
        public Dictionary<string, PopupMsg> PopupMsgs;
        //#硬件类型
        public Dictionary<int, HardwareKind> HardwareKinds;
        //#学生等级
        public Dictionary<int, StudentLevel> StudentLevels;
        //#学生分数
        public List<StudentScore> StudentScores;
        //#学生录取
        public List<StudentAdmit> StudentAdmits;
        //#学生学段
        public Dictionary<int, StudentUniv> StudentUnivs;
        /// <summary>
        /// The same StudentUniv objects as StudentUnivs, grouped by their level in file order. Rows
        /// with a repeated id all stay in these lists, even though StudentUnivs keeps only the last
        /// one.
        /// </summary>
        public Dictionary<int, List<StudentUniv>> StudentUniv2s;
        //#学生高考
        public List<StudentFirst> StudentFirsts;
        //#学生能力
        public Dictionary<int, StudentCtest> StudentCtests;
        /// <summary>
        /// Two-level index, first by row id and then by grade. A repeated pair of id and grade
        /// keeps the last row.
        /// </summary>
        public Dictionary<int, Dictionary<int, StudentCcalc>> StudentCcalcs;
        //#学生成就
        public Dictionary<int, StudentMedal> StudentMedals;
        //#学生技能
        public Dictionary<int, StudentStory> StudentStorys;
        /// <summary>
        /// The same StudentStory objects as StudentStorys, grouped by their skill value in file
        /// order.
        /// </summary>
        public Dictionary<int, List<StudentStory>> StudentStory2s;
        //#学生外形
        public Dictionary<int, StudentSkinfo> StudentSkinfos;
        //#学生年级
        public Dictionary<int, StudentGrade> StudentGrades;
        /// <summary>
        /// The student_grade rows in file order, duplicates included. RandomGradeList reads grade
        /// numbers from this list rather than from the StudentGrades dictionary.
        /// </summary>
        public List<StudentGrade> StudentGrade2s;
        //#学生心情
        public Dictionary<int, List<StudentEmotn>> StudentEmotns;
        //#学生考试
        public Dictionary<int, StudentTest> StudentTests;
        //#引导信息
        public Dictionary<int, GuideMsg> GuideMsgs;
        //#声望选项
        public List<PrestigeRadio> PrestigeRadios;
        /// <summary>
        /// Holds the last PrestigeRadio row seen for each kind, while PrestigeRadios keeps every
        /// row.
        /// </summary>
        public Dictionary<int, PrestigeRadio> PrestigeRadio2s;
        //#实物定义
        public Dictionary<int, ThingItem> ThingItems;
        //#实物出现
        public Dictionary<int, List<ThingAppear>> ThingAppears;
        //#实物处理
        public Dictionary<int, ThingResult> ThingResults;
        /// <summary>
        /// ThingResult rows grouped first by id and then by handle, in file order inside each
        /// group. ThingResults holds the same objects indexed by rid.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<ThingResult>>> ThingResult2s;
        //#考试传播
        public Dictionary<int, HtestSpread> HtestSpreads;
        //#考试加成
        public Dictionary<int, TestBonus> TestBonuss;
        //#考核加成
        public Dictionary<int, HtestBonus> HtestBonuss;
        //#组织加成
        public Dictionary<int, OrganBonus> OrganBonuss;
        //#学生情绪
        public List<StudentFeel> StudentFeels;
        /// <summary>
        /// Searched by GetTeacherFeel using inclusive down_feel and up_feel bounds. InitStudentFeel
        /// replaces this list with an empty one, and only afterwards does InitTeacherFeel fill it.
        /// </summary>
        public List<TeacherFeel> TeacherFeels;
        //#学校情绪
        public List<OrganiseFeel> OrganiseFeels;


        /// <summary>
        /// Creates the instance on the first read, with no locking, and returns that same object on
        /// every later read. Reading it loads no data; only Init does that.
        /// </summary>
        public static ConfManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new ConfManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the object. It only allocates empty
        /// collections, which lets the Init loaders add or index rows without null checks.
        /// </summary>
        private ConfManager()
        {
            PromptMsgs = new List<PromptMsg>();
            PromptKeys = new Dictionary<string, string>();
            PromptInfos = new Dictionary<string, PromptInfo>();
            TeacherInits = new List<TeacherInit>();
            HardwareInits = new List<HardwareInit>();
            TeacherLevels = new Dictionary<int, TeacherLevel>();
            TeachSubjects = new Dictionary<int, TeachSubject>();
            PopupMsgs = new Dictionary<string, PopupMsg>();
            HardwareKinds = new Dictionary<int, HardwareKind>();
            StudentLevels = new Dictionary<int, StudentLevel>();
            StudentScores = new List<StudentScore>();
            StudentAdmits = new List<StudentAdmit>();
            StudentUnivs = new Dictionary<int, StudentUniv>();
            StudentUniv2s = new Dictionary<int, List<StudentUniv>>();
            StudentFirsts = new List<StudentFirst>();
            StudentCtests = new Dictionary<int, StudentCtest>();
            StudentCcalcs = new Dictionary<int, Dictionary<int, StudentCcalc>>();
            StudentMedals = new Dictionary<int, StudentMedal>();
            StudentStorys = new Dictionary<int, StudentStory>();
            StudentStory2s = new Dictionary<int, List<StudentStory>>();
            StudentSkinfos = new Dictionary<int, StudentSkinfo>();
            StudentGrades = new Dictionary<int, StudentGrade>();
            StudentGrade2s = new List<StudentGrade>();
            StudentEmotns = new Dictionary<int, List<StudentEmotn>>();
            StudentTests = new Dictionary<int, StudentTest>();
            Employ1Randoms = new List<Employ1Random>();
            Employ2Randoms = new List<Employ2Random>();
            ScoreRandoms = new Dictionary<int, List<ScoreRandom>>();
            EnrollSpends = new Dictionary<int, List<EnrollSpend>>();
            EnrollRandoms = new Dictionary<int, List<EnrollRandom>>();
            EnrollCharges = new Dictionary<int, List<EnrollCharge>>();
            EnrollTranss = new Dictionary<int, EnrollTrans>();
            SchoolAreas = new Dictionary<int, int>();
            SchoolParams = new Dictionary<string, int>();
            SchoolLevels = new Dictionary<int, SchoolLevel>();
            SchoolPolicys = new Dictionary<int,Dictionary<int,SchoolPolicy>>();
            SchoolPolicy2s = new Dictionary<int, SchoolPolicy>();
            SchoolCorpors = new Dictionary<int, SchoolCorpor>();
            SchoolSponsors = new Dictionary<int, Dictionary<int, SchoolSponsor>>();
            SchoolQualts = new List<SchoolQualt>();
            SchoolMonths = new Dictionary<int, SchoolMonth>();
            SchoolReputes = new List<SchoolRepute>();
            SchoolActives = new Dictionary<int, SchoolActive>();
            SchoolMoneys = new Dictionary<int, Dictionary<int, SchoolMoney>>();
            SchoolLoans = new List<SchoolLoan>();
            TriggerFixeds = new List<TriggerFixed>();
            TriggerPoints = new List<TriggerPoint>();
            GuideMsgs = new Dictionary<int, GuideMsg>();
            PrestigeRadios = new List<PrestigeRadio>();
            PrestigeRadio2s = new Dictionary<int, PrestigeRadio>();
            ThingItems = new Dictionary<int, ThingItem>();
            ThingAppears = new Dictionary<int, List<ThingAppear>>();
            ThingResults = new Dictionary<int, ThingResult>();
            ThingResult2s = new Dictionary<int, Dictionary<int, List<ThingResult>>>();
            HtestSpreads = new Dictionary<int, HtestSpread>();
            TestBonuss = new Dictionary<int, TestBonus>();
            HtestBonuss = new Dictionary<int, HtestBonus>();
            OrganBonuss = new Dictionary<int, OrganBonus>();      
            StudentFeels = new List<StudentFeel>();
            TeacherFeels = new List<TeacherFeel>();
            OrganiseFeels = new List<OrganiseFeel>();      
        }

        /// <summary>
        /// Loads every table in a fixed order. InitTeacherEffect needs TeacherLevels filled and
        /// InitHardwareLevel needs HardwareKinds filled, because both attach rows to existing
        /// entries. InitTeacherFeel and InitOrganiseFeel must follow InitStudentFeel, which resets
        /// their lists. A loader that throws stops every loader after it. Nothing else is cleared
        /// first, so a second call makes most list tables and grouped lists receive each row again,
        /// while keyed dictionary entries are overwritten.
        /// </summary>
        public void Init()
        {
            InitPromptMsg();
            InitPromptKey();
            InitPromptInfo();
            InitTeacherInit();
            InitHardwareInit();
            InitTeacherLevel();
            InitTeachSubject();
            InitTeacherEffect();
            InitPopupMsg();
            InitHardwareKind();
            InitHardwareLevel();
            InitStudentLevel();
            InitStudentScore();
            InitStudentAdmit();
            InitStudentUniv();
            InitStudentFirst();
            InitStudentCtest();
            InitStudentCcalc();
            InitStudentMedal();
            InitStudentStory();
            InitStudentSkinfo();
            InitStudentGrade();
            InitStudentEmotn();
            InitStudentTest();
            InitEmploy1Random();
            InitEmploy2Random();
            InitScoreRandom();
            InitEnrollSpend();
            InitEnrollRandom();
            InitEnrollCharge();
            InitEnrollTrans();
            InitSchoolArea();
            InitSchoolParam();
            InitSchoolLevel();
            InitSchoolPolicy();
            InitSchoolCorpor();
            InitSchoolSponsor();
            InitSchoolQualt();
            InitSchoolMonth();
            InitSchoolRepute();
            InitSchoolActive();
            InitSchoolMoney();
            InitSchoolLoan();
            InitTriggerFixed();
            InitTriggerPoint();
            InitGuideMsg();
            InitPrestigeRadio();
            InitThingItem();
            InitThingAppear();
            InitThingResult();
            InitHtestSpread();
            InitTestBonus();
            InitHtestBonus();
            InitOrganBonus();
            InitStudentFeel();
            InitTeacherFeel();
            InitOrganiseFeel();      
        }

        #region Random Func
        //范围随机数
        public int Random(int min, int max)
        {
            // Unity's integer Range excludes max, so Random(0, n) gives an index from 0 to n - 1.
            // A caller that wants an inclusive upper bound passes max + 1, as RandomTeacherAge
            // does.
            return UnityEngine.Random.Range(min, max);
        }

        //多种年级随机
        public List<int> RandomGradeList()
        {
            var result = new List<int>();
            // Grade numbers are taken from StudentGrade2s in file order, so the result has one
            // entry per student_grade row, repeated grades included.
            foreach (StudentGrade grade in ConfManager.Instance.StudentGrade2s)
            {
                result.Add(grade.grade);
            }
            // Scrambles the list with Count swaps, each between two independently drawn positions
            // that may be the same. For grades [1, 2, 3] three swaps are made, and a draw of
            // indexA = indexB = 1 leaves the list unchanged for that step. An empty table skips
            // the loop and returns an empty list.
            for (int i = 0; i < result.Count; i++)
            {
                int indexA = Random(0, result.Count);
                int indexB = Random(0, result.Count);
                var tmp = result[indexA];
                result[indexA] = result[indexB];
                result[indexB] = tmp;
            }
            return result;
        }

        //科目随机
        public List<int> RandomSubjectList()
        {
            var result = new List<int>();
            // Subject ids come from the TeachSubjects keys, one per distinct id, in the
            // dictionary's enumeration order.
            foreach (int subjectID in ConfManager.Instance.TeachSubjects.Keys)
            {
                result.Add(subjectID);
            }
            // Uses the same scramble as RandomGradeList: Count swaps between two random positions,
            // none when the table is empty.
            for (int i = 0; i < result.Count; i++)
            {
                int indexA = Random(0, result.Count);
                int indexB = Random(0, result.Count);
                int tmp = result[indexA];
                result[indexA] = result[indexB];
                result[indexB] = tmp;
            }
            return result;
        }

        //教师年龄随机
        public int RandomTeacherAge(int level)
        {
            // Throws KeyNotFoundException for a level absent from teacher_level, for example when
            // Init has not run.
            var cfg = TeacherLevels[level];
            // Adding 1 makes max_age reachable despite the exclusive bound. With min_age 25 and
            // max_age 40, the result lies in 25 to 40 inclusive.
            return Random(cfg.min_age, cfg.max_age + 1);
        }
        
        #endregion

        #region Conf Func
        //学校规模
        public SchoolLevel GetSchoolLevel(int prestige)
        {
            // Returns the highest level whose prestige_limit the given prestige reaches, or null
            // when none does. Starting best_level at -1 lets a level 0 row qualify. With rows
            // level 1 at 0, level 2 at 100 and level 3 at 500, a prestige of 250 passes levels 1
            // and 2 and returns level 2, whatever the dictionary's enumeration order.
            int best_level = -1;
            SchoolLevel best = null;
            foreach (SchoolLevel level in ConfManager.Instance.SchoolLevels.Values)
            {
                if (level.prestige_limit <= prestige && level.level > best_level)
                {
                    best_level = level.level;
                    best = level;
                }
            }
            return best;
        }

        //学校声望
        public SchoolRepute GetSchoolRepute(int repute)
        {
            // Bands are inclusive at both ends, and the loop has no break, so when bands overlap
            // the last matching row in file order is returned. A repute outside every band gives
            // null. With bands 0 to 99 and 100 to 199, a repute of 100 matches only the second
            // band.
            SchoolRepute rep = null;
            foreach (SchoolRepute r in ConfManager.Instance.SchoolReputes)
            {
                if (r.down_repute <= repute && r.up_repute >= repute)
                {
                    rep = r;
                }
            }
            return rep;
        }

        //学生情绪
        public StudentFeel GetStudentFeel(int feel)
        {
            // The same inclusive band search over student_feel rows: the last row whose range
            // contains feel is returned, or null when none does.
            StudentFeel obj = null;
            foreach (StudentFeel o in ConfManager.Instance.StudentFeels)
            {
                if (o.down_feel <= feel && o.up_feel >= feel)
                {
                    obj = o;
                }
            }
            return obj;
        }

        //教师情绪
        public TeacherFeel GetTeacherFeel(int feel)
        {
            // The same inclusive last-match band search over teacher_feel rows, returning null
            // when no band contains feel.
            TeacherFeel obj = null;
            foreach (TeacherFeel o in ConfManager.Instance.TeacherFeels)
            {
                if (o.down_feel <= feel && o.up_feel >= feel)
                {
                    obj = o;
                }
            }
            return obj;
        }

        //学校情绪
        public OrganiseFeel GetOrganiseFeel(int feel)
        {
            // The same inclusive last-match band search over organise_feel rows, returning null
            // when no band contains feel.
            OrganiseFeel obj = null;
            foreach (OrganiseFeel o in ConfManager.Instance.OrganiseFeels)
            {
                if (o.down_feel <= feel && o.up_feel >= feel)
                {
                    obj = o;
                }
            }
            return obj;
        }

        //声望档次
        public int GetSchoolReputeLevel(int repute)
        {
            // Takes the band from GetSchoolRepute, so overlapping bands resolve to the last match.
            // A repute outside every band yields 0 instead of null.
            SchoolRepute cfg = GetSchoolRepute(repute);
            if (cfg == null)
            {
                return 0;
            }
            return cfg.level;
        }

        //招生人数
        public int CalcEnrollCount(int level, int charge, int spend, int repute)
        {
            // Picks the charge row for this school level. An exact charge match wins and ends the
            // loop. Otherwise the first row seeds the pick, and a later row replaces it only when
            // its charge is above the current pick yet below the request. With rows 1000, 2000 and
            // 3000 and a charge of 2500, the pick goes 1000 then 2000, and 3000 is skipped. A
            // charge of 500 keeps 1000, because nothing can replace a first row priced above the
            // request. A school level missing from enroll_charge throws KeyNotFoundException.
            EnrollCharge chargeCfg = null;
            foreach (EnrollCharge cfg in EnrollCharges[level])
            {
                if (chargeCfg == null || (cfg.charge > chargeCfg.charge && cfg.charge < charge))
                {
                    chargeCfg = cfg;
                }
                // Breaking here means rows after an exact match are never examined, so a later row
                // with the same charge value is not used.
                if (cfg.charge == charge)
                {
                    chargeCfg = cfg;
                    break;
                }
            }
            //额外加成。
            int add = 0;

            // The spend row is chosen by the same rule as the charge row, using the spend argument
            // and EnrollSpends for the level. A missing level throws KeyNotFoundException. An
            // empty list leaves spendCfg null, and reading add_ratio then throws.
            EnrollSpend spendCfg = null;
            foreach (EnrollSpend cfg in EnrollSpends[level])
            {
                if (spendCfg == null || (cfg.spend > spendCfg.spend && cfg.spend < spend))
                {
                    spendCfg = cfg;
                }
                if (cfg.spend == spend)
                {
                    spendCfg = cfg;
                    break;
                }
            }
            // add is a percentage: the spend row's add_ratio here, plus the repute band's
            // enroll_add below.
            add += spendCfg.add_ratio;

            // Unlike GetSchoolRepute, this takes the first band containing repute and stops. A
            // repute outside every band adds nothing.
            foreach (SchoolRepute cfg in SchoolReputes)
            {
                if (cfg.down_repute <= repute && cfg.up_repute >= repute)
                {
                    add += cfg.enroll_add;
                    break;
                }
            }
            // Integer arithmetic truncates toward zero. A count of 200 with add 15 gives 200 +
            // 3000 / 100 = 230, while a count of 7 with add 15 gives 7 + 105 / 100 = 8. A negative
            // add lowers the count. An empty charge list leaves chargeCfg null, and this line
            // throws.
            int count = chargeCfg.count + chargeCfg.count * add / 100;
            // The count is raised to the EnrollMin school parameter, so it never drops below that
            // value. A school_param asset without an EnrollMin key makes this lookup throw
            // KeyNotFoundException.
            int min = ConfManager.Instance.SchoolParams["EnrollMin"];
            if (count < min)
            {
                count = min;
            }
            return count;
        }
        #endregion

        #region Init Func

        /// <summary>
        /// Every loader follows this shape. Resources.Load finds the text asset by its path without
        /// extension, MiniJson decodes the text, and each element of the top-level array is handed
        /// to the row class as a Hashtable. A missing asset leaves text null, and a top level that
        /// is not an array leaves array null; either way the loader throws. These rows are kept in
        /// file order with no key.
        /// </summary>
        private void InitPromptMsg()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/prompt_msg");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                PromptMsg config = new PromptMsg(item as Hashtable);
                PromptMsgs.Add(config);
            }
        }

        /// <summary>
        /// Reads key and value straight from each Hashtable instead of through a row class. A row
        /// lacking either field gets null from the Hashtable and throws on ToString. A repeated key
        /// keeps the last value.
        /// </summary>
        private void InitPromptKey()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/prompt_key");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                Hashtable ht = item as Hashtable;
                PromptKeys[ht["key"].ToString()] = ht["value"].ToString();
            }
        }

        /// <summary>
        /// Indexed by each row's key, so a repeated key keeps only the last row.
        /// </summary>
        private void InitPromptInfo()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/prompt_info");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                PromptInfo config = new PromptInfo(item as Hashtable);
                PromptInfos[config.key] = config;
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key or grouping.
        /// </summary>
        private void InitTeacherInit()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/teacher_init");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TeacherInit config = new TeacherInit(item as Hashtable);
                TeacherInits.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key or grouping.
        /// </summary>
        private void InitHardwareInit()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/hardware_init");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                HardwareInit config = new HardwareInit(item as Hashtable);
                HardwareInits.Add(config);
            }
        }

        /// <summary>
        /// Indexed by level. InitTeacherEffect and RandomTeacherAge rely on every level they use
        /// being present here.
        /// </summary>
        private void InitTeacherLevel()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/teacher_level");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TeacherLevel config = new TeacherLevel(item as Hashtable);
                TeacherLevels[config.level] = config;
            }
        }

        /// <summary>
        /// Indexed by id. RandomSubjectList draws from these keys, so a repeated id contributes one
        /// subject.
        /// </summary>
        private void InitTeachSubject()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/teach_subject");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TeachSubject config = new TeachSubject(item as Hashtable);
                TeachSubjects[config.id] = config;
            }
        }

        /// <summary>
        /// Effect rows have no table of their own; each is attached to the TeacherLevel entry with
        /// the same level. A level absent from teacher_level throws KeyNotFoundException and halts
        /// Init before any later table loads.
        /// </summary>
        private void InitTeacherEffect()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/teacher_effect");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TeacherEffect config = new TeacherEffect(item as Hashtable);
                //>>保证加载顺序在TeacherLevel之后
                TeacherLevels[config.level].AddEffect(config);
            }
        }

        /// <summary>
        /// Indexed by the row's string key, with a later duplicate replacing an earlier one.
        /// </summary>
        private void InitPopupMsg()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/popup_msg");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                PopupMsg config = new PopupMsg(item as Hashtable);
                PopupMsgs[config.key] = config;
            }
        }

        /// <summary>
        /// Indexed by kind. InitHardwareLevel depends on every kind it names being present here.
        /// </summary>
        private void InitHardwareKind()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/hardware_kind");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                HardwareKind config = new HardwareKind(item as Hashtable);
                HardwareKinds[config.kind] = config;
            }
        }

        /// <summary>
        /// Like teacher effects, level rows attach to the HardwareKind with the matching kind. An
        /// unknown kind throws KeyNotFoundException and stops the rest of Init.
        /// </summary>
        private void InitHardwareLevel()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/hardware_level");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                HardwareLevel config = new HardwareLevel(item as Hashtable);
                //>>保证加载顺序在HardwareKind之后
                HardwareKinds[config.kind].AddLevel(config);
            }
        }

        /// <summary>
        /// Indexed by level, with the last row for a level kept.
        /// </summary>
        private void InitStudentLevel()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_level");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentLevel config = new StudentLevel(item as Hashtable);
                StudentLevels[config.level] = config;
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitStudentScore()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_score");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentScore config = new StudentScore(item as Hashtable);
                StudentScores.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitStudentAdmit()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_admit");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentAdmit config = new StudentAdmit(item as Hashtable);
                StudentAdmits.Add(config);
            }
        }

        /// <summary>
        /// Each row goes into two indexes. By id, a later duplicate replaces the earlier one. In
        /// the list for its level, every row is kept. The ContainsKey check creates a level's list
        /// the first time that level appears.
        /// </summary>
        private void InitStudentUniv()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_univ");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentUniv config = new StudentUniv(item as Hashtable);
                StudentUnivs[config.id] = config;
                if (!StudentUniv2s.ContainsKey(config.level))
                {
                    StudentUniv2s[config.level] = new List<StudentUniv>();
                }
                StudentUniv2s[config.level].Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitStudentFirst()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_first");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentFirst config = new StudentFirst(item as Hashtable);
                StudentFirsts.Add(config);
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitStudentCtest()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_ctest");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentCtest config = new StudentCtest(item as Hashtable);
                StudentCtests[config.id] = config;
            }
        }

        /// <summary>
        /// The inner dictionary for an id is created the first time that id appears. Rows are then
        /// placed by grade inside it, so different grades of one id live side by side.
        /// </summary>
        private void InitStudentCcalc()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_ccalc");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentCcalc config = new StudentCcalc(item as Hashtable);
                if (!StudentCcalcs.ContainsKey(config.id))
                {
                    StudentCcalcs[config.id] = new Dictionary<int, StudentCcalc>();
                }
                StudentCcalcs[config.id][config.grade] = config;
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitStudentMedal()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_medal");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentMedal config = new StudentMedal(item as Hashtable);
                StudentMedals[config.id] = config;
            }
        }

        /// <summary>
        /// Each row is stored by id and also appended to the list for its skill. The list for a
        /// skill is created when that skill first appears.
        /// </summary>
        private void InitStudentStory()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_story");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentStory config = new StudentStory(item as Hashtable);
                StudentStorys[config.id] = config;
                if (!StudentStory2s.ContainsKey(config.skill))
                {
                    StudentStory2s[config.skill] = new List<StudentStory>();
                }
                StudentStory2s[config.skill].Add(config);
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitStudentSkinfo()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_skinfo");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentSkinfo config = new StudentSkinfo(item as Hashtable);
                StudentSkinfos[config.id] = config;
            }
        }

        /// <summary>
        /// Each row is stored by grade, where the last row for a grade wins, and appended to
        /// StudentGrade2s, where every row stays in file order.
        /// </summary>
        private void InitStudentGrade()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_grade");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentGrade config = new StudentGrade(item as Hashtable);
                StudentGrades[config.grade] = config;
                StudentGrade2s.Add(config);
            }
        }

        /// <summary>
        /// Rows are grouped by grade in file order. A grade's list is created when that grade first
        /// appears.
        /// </summary>
        private void InitStudentEmotn()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_emotn");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentEmotn config = new StudentEmotn(item as Hashtable);
                if (!StudentEmotns.ContainsKey(config.grade))
                {
                    StudentEmotns[config.grade] = new List<StudentEmotn>();
                }
                StudentEmotns[config.grade].Add(config);
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitStudentTest()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_test");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                StudentTest config = new StudentTest(item as Hashtable);
                StudentTests[config.id] = config;
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitEmploy1Random()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/employ1_random");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                Employ1Random config = new Employ1Random(item as Hashtable);
                Employ1Randoms.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitEmploy2Random()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/employ2_random");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                Employ2Random config = new Employ2Random(item as Hashtable);
                Employ2Randoms.Add(config);
            }
        }

        /// <summary>
        /// Rows are grouped by level in file order, and every row of a level is kept.
        /// </summary>
        private void InitScoreRandom()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/score_random");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                ScoreRandom config = new ScoreRandom(item as Hashtable);
                if (!ScoreRandoms.ContainsKey(config.level))
                {
                    ScoreRandoms[config.level] = new List<ScoreRandom>();
                }
                ScoreRandoms[config.level].Add(config);
            }
        }

        /// <summary>
        /// Rows are grouped by school_level in file order. CalcEnrollCount scans these lists, so
        /// file order matters: the first row of a level seeds the spend choice.
        /// </summary>
        private void InitEnrollSpend()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/enroll_spend");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                EnrollSpend config = new EnrollSpend(item as Hashtable);
                if (!EnrollSpends.ContainsKey(config.school_level))
                {
                    EnrollSpends[config.school_level] = new List<EnrollSpend>();
                }
                EnrollSpends[config.school_level].Add(config);
            }
        }

        /// <summary>
        /// Rows are grouped by id in file order, so one id can hold several rows.
        /// </summary>
        private void InitEnrollRandom()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/enroll_random");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                EnrollRandom config = new EnrollRandom(item as Hashtable);
                if (!EnrollRandoms.ContainsKey(config.id))
                {
                    EnrollRandoms[config.id] = new List<EnrollRandom>();
                }
                EnrollRandoms[config.id].Add(config);
            }
        }

        /// <summary>
        /// Rows are grouped by school_level in file order. As with spend rows, the first row of a
        /// level seeds CalcEnrollCount's charge choice.
        /// </summary>
        private void InitEnrollCharge()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/enroll_charge");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                EnrollCharge config = new EnrollCharge(item as Hashtable);
                if (!EnrollCharges.ContainsKey(config.school_level))
                {
                    EnrollCharges[config.school_level] = new List<EnrollCharge>();
                }
                EnrollCharges[config.school_level].Add(config);
            }
        }

        /// <summary>
        /// Indexed by type, with the last row for a type kept.
        /// </summary>
        private void InitEnrollTrans()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/enroll_trans");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                EnrollTrans config = new EnrollTrans(item as Hashtable);
                EnrollTranss[config.type] = config;
            }
        }

        /// <summary>
        /// Maps an area number to its cost, both parsed with int.Parse from the value's text. Text
        /// that is not an integer throws FormatException, and a missing field throws on ToString of
        /// null.
        /// </summary>
        private void InitSchoolArea()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_area");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                Hashtable ht = item as Hashtable;
                SchoolAreas[int.Parse(ht["area"].ToString())] = int.Parse(ht["cost"].ToString());
            }
        }
        
        /// <summary>
        /// Keyed by the key text, with an integer value parsed the same way. CalcEnrollCount reads
        /// EnrollMin from this table.
        /// </summary>
        private void InitSchoolParam()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_param");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                Hashtable ht = item as Hashtable;
                SchoolParams[ht["key"].ToString()] = int.Parse(ht["value"].ToString());
            }
        }

        /// <summary>
        /// Indexed by level. GetSchoolLevel scans all values, so the key only ensures one row per
        /// level.
        /// </summary>
        private void InitSchoolLevel()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_level");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolLevel config = new SchoolLevel(item as Hashtable);
                SchoolLevels[config.level] = config;
            }
        }

        /// <summary>
        /// Each row is stored under its kind and then its id, and also in the flat SchoolPolicy2s
        /// by id alone. A kind's inner dictionary is created the first time that kind appears.
        /// </summary>
        private void InitSchoolPolicy()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_policy");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolPolicy config = new SchoolPolicy(item as Hashtable);
                if (!SchoolPolicys.ContainsKey(config.kind))
                {
                    SchoolPolicys[config.kind] = new Dictionary<int, SchoolPolicy>();
                }
                SchoolPolicys[config.kind][config.id] = config;
                SchoolPolicy2s[config.id] = config;
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitSchoolCorpor()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_corpor");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolCorpor config = new SchoolCorpor(item as Hashtable);
                SchoolCorpors[config.id] = config;
            }
        }

        /// <summary>
        /// Two-level index, first by school_level and then by level. The inner dictionary is
        /// created the first time a school_level appears.
        /// </summary>
        private void InitSchoolSponsor()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_sponsor");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolSponsor config = new SchoolSponsor(item as Hashtable);
                if (!SchoolSponsors.ContainsKey(config.school_level))
                {
                    SchoolSponsors[config.school_level] = new Dictionary<int, SchoolSponsor>();
                }
                SchoolSponsors[config.school_level][config.level] = config;
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitSchoolQualt()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_qualt");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolQualt config = new SchoolQualt(item as Hashtable);
                SchoolQualts.Add(config);
            }
        }

        /// <summary>
        /// Indexed by month, with the last row for a month kept.
        /// </summary>
        private void InitSchoolMonth()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_month");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolMonth config = new SchoolMonth(item as Hashtable);
                SchoolMonths[config.month] = config;
            }
        }

        /// <summary>
        /// Kept in file order, and that order decides overlapping bands: GetSchoolRepute returns
        /// the last band that matches, while CalcEnrollCount uses the first.
        /// </summary>
        private void InitSchoolRepute()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_repute");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolRepute config = new SchoolRepute(item as Hashtable);
                SchoolReputes.Add(config);
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitSchoolActive()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_active");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolActive config = new SchoolActive(item as Hashtable);
                SchoolActives[config.id] = config;
            }
        }

        /// <summary>
        /// Two-level index, first by level and then by type. The inner dictionary is created the
        /// first time a level appears.
        /// </summary>
        private void InitSchoolMoney()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_money");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolMoney config = new SchoolMoney(item as Hashtable);
                if (!SchoolMoneys.ContainsKey(config.level))
                {
                    SchoolMoneys[config.level] = new Dictionary<int, SchoolMoney>();
                }
                SchoolMoneys[config.level][config.type] = config;
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitSchoolLoan()
        {
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/school_loan");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;

            foreach (var item in array)
            {
                SchoolLoan config = new SchoolLoan(item as Hashtable);
                SchoolLoans.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitTriggerFixed()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/trigger_fixed");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TriggerFixed config = new TriggerFixed(item as Hashtable);
                TriggerFixeds.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order with no key.
        /// </summary>
        private void InitTriggerPoint()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/trigger_point");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TriggerPoint config = new TriggerPoint(item as Hashtable);
                TriggerPoints.Add(config);
            }
        }

        /// <summary>
        /// Indexed by step, so one row per step survives, namely the last one in the file.
        /// </summary>
        private void InitGuideMsg()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/guide_msg");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                GuideMsg config = new GuideMsg(item as Hashtable);
                GuideMsgs[config.step] = config;
            }
        }

        /// <summary>
        /// Each row is appended to PrestigeRadios and also stored by kind, where a later row of the
        /// same kind replaces the earlier one.
        /// </summary>
        private void InitPrestigeRadio()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/prestige_radio");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                PrestigeRadio config = new PrestigeRadio(item as Hashtable);
                PrestigeRadios.Add(config);
                PrestigeRadio2s[config.kind] = config;
            }
        }

        /// <summary>
        /// Indexed by id, with the last row for an id kept.
        /// </summary>
        private void InitThingItem()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/thing_item");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                ThingItem config = new ThingItem(item as Hashtable);
                ThingItems[config.id] = config;
            }
        }

        /// <summary>
        /// Rows are grouped by id in file order, with a list created the first time an id appears.
        /// </summary>
        private void InitThingAppear()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/thing_appear");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                ThingAppear config = new ThingAppear(item as Hashtable);
                if (!ThingAppears.ContainsKey(config.id))
                {
                    ThingAppears[config.id] = new List<ThingAppear>();
                }
                ThingAppears[config.id].Add(config);
            }
        }

        /// <summary>
        /// Each row is stored by rid in ThingResults and appended to ThingResult2s under its id and
        /// then its handle. Both nested levels are created on first sight, so one id can carry
        /// several handles, each with several rows.
        /// </summary>
        private void InitThingResult()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/thing_result");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                ThingResult config = new ThingResult(item as Hashtable);
                ThingResults[config.rid] = config;
                if (!ThingResult2s.ContainsKey(config.id))
                {
                    ThingResult2s[config.id] = new Dictionary<int, List<ThingResult>>();
                }
                if (!ThingResult2s[config.id].ContainsKey(config.handle))
                {
                    ThingResult2s[config.id][config.handle] = new List<ThingResult>();
                }
                ThingResult2s[config.id][config.handle].Add(config);
            }
        }

        /// <summary>
        /// Indexed by level, with the last row for a level kept.
        /// </summary>
        private void InitHtestSpread()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/htest_spread");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                HtestSpread config = new HtestSpread(item as Hashtable);
                HtestSpreads[config.level] = config;
            }
        }

        /// <summary>
        /// Indexed by level, with the last row for a level kept.
        /// </summary>
        private void InitTestBonus()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/test_bonus");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TestBonus config = new TestBonus(item as Hashtable);
                TestBonuss[config.level] = config;
            }
        }

        /// <summary>
        /// Indexed by level, with the last row for a level kept.
        /// </summary>
        private void InitHtestBonus()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/htest_bonus");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                HtestBonus config = new HtestBonus(item as Hashtable);
                HtestBonuss[config.level] = config;
            }
        }

        /// <summary>
        /// Indexed by level, with the last row for a level kept.
        /// </summary>
        private void InitOrganBonus()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/organ_bonus");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                OrganBonus config = new OrganBonus(item as Hashtable);
                OrganBonuss[config.level] = config;
            }
        }

        /// <summary>
        /// Before reading student_feel, this method gives TeacherFeels and OrganiseFeels new empty
        /// lists, so the loaders for those two tables must run after it, as Init orders them.
        /// StudentFeels itself is not cleared and grows if Init runs again.
        /// </summary>
        private void InitStudentFeel()
        {
            TeacherFeels = new List<TeacherFeel>();
            OrganiseFeels = new List<OrganiseFeel>();
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/student_feel");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                StudentFeel config = new StudentFeel(item as Hashtable);
                StudentFeels.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order, and GetTeacherFeel relies on that order when bands
        /// overlap.
        /// </summary>
        private void InitTeacherFeel()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/teacher_feel");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                TeacherFeel config = new TeacherFeel(item as Hashtable);
                TeacherFeels.Add(config);
            }
        }

        /// <summary>
        /// Rows are appended in file order, and GetOrganiseFeel relies on that order when bands
        /// overlap.
        /// </summary>
        private void InitOrganiseFeel()
        {
            //文件读取
            var text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(@"Config/organise_feel");
            ArrayList array = MiniJson.jsonDecode(text.text) as ArrayList;
            foreach (var item in array)
            {
                OrganiseFeel config = new OrganiseFeel(item as Hashtable);
                OrganiseFeels.Add(config);
            }
        }
        #endregion
    }
}
#endregion
