/*
 * Holds the whole school's state: money, area, repute, prestige, level, loan, the three feel
 * values and several flags, plus one sub-object per area, each created with a reference back to
 * this object. Money, area, repute, name and level change only through methods that check the
 * amount and raise change events. A repute change recomputes prestige, and prestige can in turn
 * move the level. The time manager passed in drives daily growth while teaching is on. Init resets
 * the fields and sets up the sub-objects, and Pack writes everything under the keys
 * Init(Hashtable) reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HeadMaster.Base;
using HeadMaster.Conf;

namespace HeadMaster.Data
{
	public class SchoolInfo : BasicInfo
	{
		private int _area;//场地
		private long _money;//资金
		private int _level;//等级
		private bool _break;//破产
		private bool _teach;//教学
		private bool _guide;//是否显示新手指引 yes0 no1
		private int _repute;//声望值
		private int _prestige;//名望值
		private string _name;//学校名
		
		private int _rest_loan;//剩余贷款总额
		private int _month_loan;//月贷款
		
		private int _student_feel;//学生问题 100好 0差
		private int _teacher_feel;//教师问题
		private int _organise_feel;//后勤问题

		private bool _expend_flag;//推广活动状态

		private EnrollInfo _enroll_info;//校招
		private TeacherInfo _teacher_info;//教师
		private StudentInfo _student_info;//学生
		private HardwareInfo _hardware_info;//硬件
		private ActivityInfo _activity_info;//活动
		private CourseInfo _course_info;//教学内容
		private PolicyInfo _policy_info;//校规
		private CorporInfo _corpor_info;//合作社
		private ThingInfo _thing_info;//物品

		private ITimeManager _time_manager;

		/// <summary>
		/// Sets the same defaults as Reset, then creates each sub-object with this school as its
		/// owner and subscribes to the manager's day and month events.
		/// </summary>
		public SchoolInfo(ITimeManager manager)
		{
			_area = 0;
			_money = 0;
			_level = 1;
			_name = string.Empty;
			_repute = 0;
			_prestige = 0;
			_break = false;
			_teach = false;
			_guide = false;
			_rest_loan = 0;
			_month_loan = 0;
			_student_feel = 0;
			_teacher_feel = 0;
			_organise_feel = 0;
			_expend_flag = false;
			_time_manager = manager;
			_enroll_info = new EnrollInfo(this);
			_teacher_info = new TeacherInfo(this);
			_student_info = new StudentInfo(this);
			_hardware_info = new HardwareInfo(this);
			_activity_info = new ActivityInfo(this);
			_course_info = new CourseInfo(this);
			_policy_info = new PolicyInfo(this);
			_corpor_info = new CorporInfo(this);
			_thing_info = new ThingInfo(this);
			manager.OnDayChange += new TimeEvent(OnDayChange);
			manager.OnMonthChange += new TimeEvent(OnMonthChange);
		}

		public event ChangeEvent OnAreaChange;//场地
		public event ChangeLEvent OnMoneyChange;//资金
		/// <summary>
		/// OnLevelChange receives the previous level, while the other change events receive the new
		/// value.
		/// </summary>
		public event ChangeEvent OnLevelChange;//等级
		public event ChangeEvent OnReputeChange;//声望
		public event ChangeEvent OnPrestigeChange;//名望
		public event ChangeSEvent OnNameChange;//学校名
		/// <summary>
		/// Fired by PayLoanFee when the last instalment clears the balance.
		/// </summary>
		public event RefreshEvent OnLoanCompleted;//贷款还完

		public int Area { get { return _area; } }
		public long Money { get { return _money; } }
		public int Level { get { return _level; } }
		public bool Break { get { return _break; } set { _break = value; } }
		public bool Teach { get { return _teach; } }
		public bool Guide { get { return _guide; } set { _guide = value; } }
		public int Repute { get { return _repute; } }
		public int Prestige { get { return _prestige; } }
		public string Name { get { return _name; } }
		public int RestLoan { get { return _rest_loan; } }
		public int MonthLoan { get { return _month_loan; } }
		public int StudentFeel { get { return _student_feel; } }
		public int TeacherFeel { get { return _teacher_feel; } }
		public int OrganiseFeel { get { return _organise_feel; } }
		public bool ExpendFlag { get { return _expend_flag; } set { _expend_flag = value; } }

		public EnrollInfo EnrollInfo { get { return _enroll_info; } }
		public TeacherInfo TeacherInfo { get { return _teacher_info; } }
		public StudentInfo StudentInfo { get { return _student_info; } }
		public HardwareInfo HardwareInfo { get { return _hardware_info; } }
		public ActivityInfo ActivityInfo { get { return _activity_info; } }
		public CourseInfo CourseInfo { get { return _course_info; } }
		public PolicyInfo PolicyInfo { get { return _policy_info; } }
		public CorporInfo CorporInfo { get { return _corpor_info; } }
		public ThingInfo ThingInfo { get { return _thing_info; } }
		public ITimeManager TimeManager { get { return _time_manager; } }

		/// <summary>
		/// The total effect for a grade and id is the plain sum of five sub-object effects; only
		/// the policy and course effects take the grade into account.
		/// </summary>
		public float GetEffect(int grade, int id)
		{
			float teacher_effect = _teacher_info.GetEffect(id);
			float policy_effect = _policy_info.GetEffect(grade, id);
			float hardware_effect = _hardware_info.GetEffect(id);
			float course_effect = _course_info.GetEffect(grade, id);
			float corpor_effect = _corpor_info.GetEffect(id);
			return teacher_effect + policy_effect + hardware_effect + course_effect + corpor_effect;
		}

		#region 评分、名望
		//获取评分
		public int GetScore(int kind)
		{
			// Unknown kinds score 0; the repute entry comes from the config row for the current
			// repute value rather than from a sub-object.
			switch (kind) {
			case (int)PrestigeType.Teacher: return _teacher_info.CalcScore();
			case (int)PrestigeType.HighTest: return StudentInfo.CalcHtestScore();
			case (int)PrestigeType.Hardware: return _hardware_info.CalcScore();
			case (int)PrestigeType.Contest: return StudentInfo.CalcCtestScore();
			case (int)PrestigeType.Notable: return StudentInfo.CalcNotableScore();
			case (int)PrestigeType.Repute: return ConfManager.Instance.GetSchoolRepute(_repute).score;
			default: return 0;
			}
		}

		//获取名望
		public int GetPrestige(int kind)
		{
			// Uses the same cases as GetScore but returns each source's prestige contribution.
			switch (kind)
			{
			case (int)PrestigeType.Teacher: return _teacher_info.CalcPrestige();
			case (int)PrestigeType.HighTest: return StudentInfo.CalcHtestPrestige();
			case (int)PrestigeType.Hardware: return _hardware_info.CalcPrestige();
			case (int)PrestigeType.Contest: return StudentInfo.CalcCtestPrestige();
			case (int)PrestigeType.Notable: return StudentInfo.CalcNotablePrestige();
			case (int)PrestigeType.Repute: return ConfManager.Instance.GetSchoolRepute(_repute).prestige;
			default: return 0;
			}
		}
		#endregion

		//获取住宿费
		public int GetLiveFee(int month)
		{
			// For each grade listed for the month, multiplies its days by that grade's
			// GradeCount(grade, true) and by the LiveFee parameter, then sums them; 20 days, 30
			// students and a price of 5 give 3000.
			int total = 0;
			int price = ConfManager.Instance.SchoolParams["LiveFee"];
			SchoolMonth monthobj = ConfManager.Instance.SchoolMonths[month];
			foreach (var obj in monthobj.grade_days) {
				total += obj.Value * StudentInfo.GradeCount(obj.Key, true) * price;
			}
			return total;
		}
        
        //贷款
        public int GetLoanFee()
        {
            // Returns the next instalment: the monthly amount, or the smaller remaining balance in
            // the last month, so 50 left on a 100 plan returns 50. Neither this method nor
            // PayLoanFee changes _money.
            if(_rest_loan < _month_loan)
            {
                return _rest_loan;
            }
            return _month_loan;
        }
        public void PayLoanFee()
        {
            if(_month_loan == 0)
            {
                return;
            }
            // The final instalment clears both fields and fires OnLoanCompleted; 250 repaid at 100
            // a month goes to 150, then 50, then 0.
            if(_rest_loan <= _month_loan)
            {
                _rest_loan = 0;
                _month_loan = 0;
                DoRefreshEvent(OnLoanCompleted);
            }
            else
            {
                _rest_loan -= _month_loan;
            }
        }
        /// <summary>
        /// A new loan is allowed only once the balance is fully repaid; LoanStart does not check
        /// this itself and overwrites both fields.
        /// </summary>
        public bool CanLoan() { return _rest_loan == 0; }
        public void LoanStart(int loan, int repay)
        {
            _rest_loan = loan;
            _month_loan = repay;
        }

		//开始/停止学校教学活动
		public void TeachStart(bool new_year)
		{
			// At a new school year the students are advanced before their emotion is reset.
			if(new_year)
			{
				_student_info.EnterNewYear();
			}
			_student_info.ResetEmotion();
			_teach = true;
		}
		public void TeachStop()
		{
			// Clearing the flag also stops the daily growth in OnDayChange.
			_student_info.ResetDayInfo();
			_student_info.ResetEmotion();
			_teach = false;
		}

		//计算当前学校评分、名望
		public int CalcScore()
		{
			// Adds the six score sources and returns the sum without storing it, unlike
			// CalcPrestige.
			int score = _teacher_info.CalcScore() + _hardware_info.CalcScore()
				+ _student_info.CalcHtestScore() + _student_info.CalcCtestScore() + _student_info.CalcNotableScore()
					+ ConfManager.Instance.GetSchoolRepute(_repute).score;
			return score;
		}
		public void CalcPrestige()
		{
			int prestige = _teacher_info.CalcPrestige() + _hardware_info.CalcPrestige()
				+ _student_info.CalcHtestPrestige() + _student_info.CalcCtestPrestige() + _student_info.CalcNotablePrestige()
					+ ConfManager.Instance.GetSchoolRepute(_repute).prestige;
			// Prestige is floored at 0, and the event fires only when the value actually changes,
			// carrying the new value.
			if(prestige < 0){ prestige = 0; }
			if(prestige != _prestige)
			{
				_prestige = prestige;
				DoChangeEvent(OnPrestigeChange, prestige);
			}

			//看是否提升等级
			int level = ConfManager.Instance.GetSchoolLevel(_prestige).level;
			if(level != _level)
			{
				int oldlevel = _level;
				_level = level;
				DoChangeEvent(OnLevelChange, oldlevel);
			}
		}

		//改名
		public void ChangeName(string name)
		{
			_name = name;
			DoChangeEvent(OnNameChange, name);
		}

		//改变学校场地
		public bool DecreaseArea(int area)
		{
			// Rejects amounts that are not positive or that exceed the current area, leaving area
			// unchanged, so area cannot go negative through this method.
			if(area <= 0 || area > _area) { return false; }
			_area -= area;
			DoChangeEvent(OnAreaChange, _area);
			return true;
		}
		public bool IncreaseArea(int area)
		{
			// Rejects amounts that are not positive; any positive amount is added without an upper
			// limit and raises OnAreaChange.
			if(area <= 0) { return false; }
			_area += area;
			DoChangeEvent(OnAreaChange, _area);
			return true;
		}

		//改变学校资金
		public bool DecreaseMoney(long money)
		{
			// Zero succeeds without raising an event; a negative amount or one above the balance
			// fails and changes nothing, so the balance cannot drop below 0 here.
			if(money == 0){ return true;}
			if(money < 0 || money > _money) { return false; }
			_money -= money;
			DoChangeEvent(OnMoneyChange, Money);
			return true;
		}
		public bool IncreaseMoney(long money)
		{
			// Zero succeeds silently and a negative amount fails; any positive amount is added and
			// raises OnMoneyChange with the new balance.
			if(money == 0){ return true;}
			if(money < 0) { return false; }
			_money += money;
			DoChangeEvent(OnMoneyChange, Money);
			return true;
		}

		//改变声望
		public bool DecreaseRepute(int value)
		{
			// Unlike money, repute has no floor here and may go negative; every non-zero change
			// fires OnReputeChange and then recomputes prestige and possibly the level.
			if(value == 0){ return true;}
			if(value < 0) { return false; }
			_repute -= value;
			DoChangeEvent(OnReputeChange, _repute);
			CalcPrestige();//检查名望是否达成新等级
			return true;
		}
		public bool IncreaseRepute(int value)
		{
			if(value == 0){ return true;}
			if(value < 0) { return false; }
			_repute += value;
			DoChangeEvent(OnReputeChange, _repute);
			CalcPrestige();//检查名望是否达成新等级
			return true;
		}

		//改变学生问题/教师问题/后勤问题
		public void ChgStudentFeel(int value)
		{
			// Feel values are changed by a plain add with no range check.
			_student_feel += value;
		}
		public void ChgTeacherFeel(int value)
		{
			_teacher_feel += value;
		}
		public void ChgOrganiseFeel(int value)
		{
			_organise_feel += value;
		}

        //获取学校属性值
        public int GetMoney(int type)
        {
			// Looks up the current level's config entry for type and returns 0 if it is absent.
			// Kind 1 scales by StudentInfo.TotalCount1, kind 2 by TeacherInfo.TotalCount, and any
			// other kind is a flat value; value 10, kind 2 and 8 teachers give 80.
			Dictionary<int, SchoolMoney> dict = ConfManager.Instance.SchoolMoneys[_level];
			if (!dict.ContainsKey (type))
				return 0;
			SchoolMoney money = dict [type];
			switch (money.kind) {
			case 1: return StudentInfo.TotalCount1 * money.value;
			case 2: return TeacherInfo.TotalCount * money.value;
			default : return money.value;
			}
        }

		//计算增量
		public void AddValue(int type, int value)
		{
			// For money and repute the sign picks the direction: a negative value is negated and
			// passed to the Decrease method. That method's result is ignored, so an unaffordable
			// money decrease is dropped silently. Student value types go to StudentInfo, and types
			// not listed are ignored.
			switch ((ValueType)type)
			{
			case ValueType.Money:
				if(value < 0) {					
					DecreaseMoney(-value);
				} else {
					IncreaseMoney(value);
				}
				break;
			case ValueType.Repute:
				if(value < 0) {					
					DecreaseRepute(-value);
				} else {
					IncreaseRepute(value);
				}
				break;
			case ValueType.StudentFeel:
				ChgStudentFeel(value);
				break;
			case ValueType.TeacherFeel:
				ChgTeacherFeel(value);
				break;
			case ValueType.OrganizeFeel:
				ChgOrganiseFeel(value);
				break;
			case ValueType.StudentPress:
			case ValueType.StudentQualt:
			case ValueType.StudentEmotn:
			case ValueType.StudentStudy:
				_student_info.AddValue(type, value);
				break;
			}
		}

		public long GetValue(int type, int grade = -1, int level = -1)
		{
			// grade and level matter only for the student value types; unknown types return 0.
			switch((ValueType)type)
			{
			case ValueType.Money:  return _money;
			case ValueType.Repute:  return _repute;
			case ValueType.StudentFeel: return _student_feel;
			case ValueType.TeacherFeel: return _teacher_feel;
			case ValueType.OrganizeFeel: return _organise_feel;
			case ValueType.StudentPress:
			case ValueType.StudentQualt:
			case ValueType.StudentEmotn:
			case ValueType.StudentStudy:
				return _student_info.GetValue(type, grade, level);
			default: return 0;
			}
		}
				
		/// <summary>
		/// Invoking a delegate with no subscribers would throw, so each helper checks for null
		/// first.
		/// </summary>
		private void DoRefreshEvent(RefreshEvent refresh_event)
		{
			if(refresh_event != null)
			{
				refresh_event();
			}
		}

		private void DoChangeEvent(ChangeEvent change_event , int value)
		{
			if(change_event != null)
			{
				change_event(value);
			}
		}

		private void DoChangeEvent(ChangeLEvent change_event, long value)
		{
			if(change_event != null)
			{
				change_event(value);
			}
		}

		private void DoChangeEvent(ChangeSEvent change_event, string value)
		{
			if(change_event != null)
			{
				change_event(value);
			}
		}

		/// <summary>
		/// Daily growth runs only while teaching is on and no activity is in progress; teacher
		/// growth is computed before the four student calculations.
		/// </summary>
		private void OnDayChange()
		{
			if(_teach && !this.ActivityInfo.IsActiving())
			{
				_teacher_info.CalcTeachGrow();
				_student_info.CalcStudyGrow();
				_student_info.CalcSkillGrow();
				_student_info.CalcQualtGrow();
				_student_info.CalcEmotnGrow();
			}
		}

		/// <summary>
		/// Subscribed in the constructor but currently does nothing.
		/// </summary>
		private void OnMonthChange()
		{
		}

		/// <summary>
		/// Resets only the scalar fields; the sub-objects and the event subscriptions are left as
		/// they are.
		/// </summary>
		private void Reset()
		{
			_area = 0;
			_money = 0;
			_level = 1;
			_name = string.Empty;
			_repute = 0;
			_prestige = 0;
			_break = false;
			_teach = false;
			_guide = false;
			_rest_loan = 0;
			_month_loan = 0;
			_student_feel = 0;
			_teacher_feel = 0;
			_organise_feel = 0;
			_expend_flag = false;
		}

		/// <summary>
		/// Initialises each sub-object and then recomputes prestige, so prestige and level match
		/// the fresh state; this overload does not call Reset.
		/// </summary>
		public override void Init()
		{
			//校区
			_activity_info.Init();
			_course_info.Init();
			//校门
			_enroll_info.Init();
			//体育馆
			//操场
			//音乐室
			//美术室
			//计算机房
			//学生食堂
			_hardware_info.Init();
			//学生班
			_student_info.Init();
			//教师处
			_teacher_info.Init();
			//教务处
			_policy_info.Init();
			//办公室
			_corpor_info.Init();
            //行政楼
            _thing_info.Init();

            CalcPrestige();
		}
		
		public virtual void Init(string name)
		{
			// Reset runs first so the defaults are in place, and the name is set directly without
			// raising OnNameChange before Init builds the sub-objects.
			Reset();
			_name = name;
			Init();
		}
	
		public override void Init(Hashtable table)
		{
			Reset();
			// A null table keeps the reset fields and leaves the sub-objects untouched.
			if(table == null) { return; }
			// Each key is optional and keeps its reset default when absent. Values go through
			// ToString and Parse, so both native and string values load, while a malformed value
			// throws. Prestige and level are taken as saved, not recomputed.
			_name			= !table.ContainsKey("name")			? _name				: table["name"].ToString();
			_area			= !table.ContainsKey("area")			? _area				: int.Parse(table["area"].ToString());
			_money 			= !table.ContainsKey("money")			? _money			: long.Parse(table["money"].ToString());
			_level 			= !table.ContainsKey("level")			? _level			: int.Parse(table["level"].ToString());
			_break 			= !table.ContainsKey("break")			? _break 			: bool.Parse(table["break"].ToString());
			_teach 			= !table.ContainsKey("teach")			? _teach			: bool.Parse(table["teach"].ToString());
			_guide 			= !table.ContainsKey("guide")			? _guide			: bool.Parse(table["guide"].ToString());
			_repute 		= !table.ContainsKey("repute")			? _repute			: int.Parse(table["repute"].ToString());
			_prestige 		= !table.ContainsKey("prestige")		? _prestige			: int.Parse(table["prestige"].ToString());
			_rest_loan 		= !table.ContainsKey("rest_loan")		? _rest_loan		: int.Parse(table["rest_loan"].ToString());
			_month_loan 	= !table.ContainsKey("month_loan")		? _month_loan		: int.Parse(table["month_loan"].ToString());
			_student_feel 	= !table.ContainsKey("student_feel")	? _student_feel		: int.Parse(table["student_feel"].ToString());
			_teacher_feel 	= !table.ContainsKey("teacher_feel")	? _teacher_feel		: int.Parse(table["teacher_feel"].ToString());
			_organise_feel 	= !table.ContainsKey("organise_feel")	? _organise_feel	: int.Parse(table["organise_feel"].ToString());
			_expend_flag 	= !table.ContainsKey("expend_flag")		? _expend_flag		: bool.Parse(table["expend_flag"].ToString());
			
			// A missing or non-Hashtable entry reaches the sub-object as null, because the
			// Hashtable indexer returns null for an absent key and as yields null for other types.
			_activity_info	.Init(table["activity"] as Hashtable);
			_course_info	.Init(table["course"] as Hashtable);
			_enroll_info	.Init(table["enroll"] as Hashtable);
			_hardware_info	.Init(table["hardware"] as Hashtable);
			_student_info	.Init(table["student"] as Hashtable);
			_teacher_info	.Init(table["teacher"] as Hashtable);
			_policy_info	.Init(table["policy"] as Hashtable);
			_corpor_info	.Init(table["corpor"] as Hashtable);
            _thing_info     .Init(table["thing"] as Hashtable);
		}

		public override Hashtable Pack()
		{
			// Writes the same keys that Init(Hashtable) reads, with each sub-object's data nested
			// under its own key.
			return new Hashtable(){
				{"area", _area},
				{"name", _name},
				{"money", _money},
				{"level", _level},
				{"break", _break},
				{"teach", _teach},
				{"guide", _guide},
				{"repute", _repute},
				{"prestige", _prestige},
				{"rest_loan", _rest_loan},
				{"month_loan", _month_loan},
				{"student_feel", _student_feel},
				{"teacher_feel", _teacher_feel},
				{"organise_feel", _organise_feel},
				{"expend_flag", _expend_flag},
				{"activity", _activity_info.Pack()},
                {"course", _course_info.Pack()},
				{"enroll", _enroll_info.Pack()},
				{"hardware", _hardware_info.Pack()},
				{"student", _student_info.Pack()},
				{"teacher", _teacher_info.Pack()},
                {"policy", _policy_info.Pack()},
                {"corpor", _corpor_info.Pack()},
                {"thing", _thing_info.Pack()}
			};
		}
	}
}
