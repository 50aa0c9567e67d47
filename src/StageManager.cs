/*
 * Runs one game session as a scene singleton. Awake builds the event producer, the event manager,
 * the time manager and the school data. It wires their change events to the ShowControl readouts
 * and registers named triggers and handlers. Each frame, Update steps the time manager and then
 * the event manager, and a day change runs the producer, refreshes the date and may autosave.
 * StartNew and StartOld begin a session and rely on the objects Awake built; both reset the prompt
 * board and refresh every readout before setting State. SaveData writes the same hashtable keys
 * that StartOld reads, so the save format is defined in both places.
 */
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Event;

using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 游戏管理
/// </summary>
public class StageManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and read by other components such as StatusControl, so it is null until
	/// this component has awoken.
	/// </summary>
	public static StageManager Instance;

	public Text AuthorText;
	/// <summary>
	/// These panels are passed into handler constructors in Awake, so they must already be assigned
	/// when Awake runs; PopupPanel goes to every handler, the rest only to some.
	/// </summary>
	public GameObject PopupPanel;
	public GameObject EnrollPanel;
	public GameObject CoursePanel;
	public GameObject ScorePanel;
	public GameObject AdmitPanel;
	public GameObject OverPanel;
	public GameObject PromptPanel;
	public GameObject BudgetPanel;
	public GameObject TstatePanel;
	public GameObject SstatePanel;
	public GameObject SheetPanel;
	public GameObject LoanPanel;
	public ShowControl ShowControl;	
	public GuideControl GuideControl;

	private StageState _state;				// 游戏状态
	private SchoolInfo _school_info;		// 学校信息
	private TimeManager _time_manager;		// 时间管理
	private EventManager _event_manager;	// 事件管理
	private EventProducer _event_producer;	// 事件生成
	public float PopupInter = 0.5f;			// 弹窗间隔
	/// <summary>
	/// Read once in Awake and passed by value to the TimeManager constructor, so later changes to
	/// this field do not reach that manager.
	/// </summary>
	public float DayLength = 1;				// 一天对应的游戏秒数
	public event UnityAction OnStateChange;	// 游戏状态切换事件
	public StageState State
	{
		get { return _state; }
		// OnStateChange fires only when the value actually changes; for example, StartOld on a
		// broken save sets Init, and if the state is still the Init set in Awake, no event is
		// raised.
		set { if (_state != value) { _state = value; if (OnStateChange != null) OnStateChange(); } }
	}
	/// <summary>
	/// Read-only accessors for the objects built in Awake; each returns null before Awake has run.
	/// </summary>
	public SchoolInfo SchoolInfo	{ get { return _school_info; } }
	public TimeManager TimeManager	{ get { return _time_manager; } }
	public EventManager EventManager { get { return _event_manager; } }
	public EventProducer EventProducer { get { return _event_producer; } }

	void Awake()
	{
		Instance = this;
		// The field is written directly, bypassing the State setter, so OnStateChange is not
		// raised during Awake.
		_state = StageState.Init;

		_event_producer = new EventProducer(this);
		_event_manager = new EventManager(this);
		_time_manager = new TimeManager(this, DayLength);
		// SchoolInfo takes the time manager, so the time manager must be created first.
		_school_info = new SchoolInfo(_time_manager);
		// None of these subscriptions is removed anywhere here, so the callbacks stay attached for
		// this component's lifetime.
		_time_manager.OnDayChange += OnDayChange;
		_time_manager.OnMonthChange += OnMonthChange;
		_school_info.OnNameChange += OnNameChange;
		_school_info.OnMoneyChange += OnSchoolMoneyChange;
		_school_info.OnLevelChange += OnSchoolLevelChange;
		_school_info.OnPrestigeChange += OnSchoolPrestigeChange;
		_school_info.TeacherInfo.OnCountChange += OnTeacherCountChange;
		_school_info.StudentInfo.OnCountChange += OnStudentCountChange;
		_school_info.TeacherInfo.OnTeacherPrompt += OnTeacherPrompt;
		_school_info.HardwareInfo.OnHardwarePrompt += OnHardwarePrompt;
		_school_info.PolicyInfo.OnPolicyStop += OnPolicyStop;

		// 事件触发器
		_event_producer.RegisterTrigger("HeadEmploy", new HeadEmployTrigger(_school_info, _event_manager));
		// Each trigger is stored under a string key and receives the same school data and event
		// manager, which lets it queue events for the handlers registered below.
		_event_producer.RegisterTrigger("SelfEmploy", new SelfEmployTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("Enroll", new EnrollTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("FirstTeach", new FirstTeachTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("SecondTeach", new SecondTeachTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("TeacherRetire", new TeacherRetireTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("FirstTransfer", new FirstTransferTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("SecondTransfer", new SecondTransferTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("HighTestBegin", new HighTestBeginTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("HighTestEnd", new HighTestEndTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("HighTestScore", new HighTestScoreTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("HighTestResult", new HighTestResultTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("ActiveDeal", new ActiveDealTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("ContestFinal", new ContestFinalTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("FixedSponsor", new FixedSponsorTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("MedalIssue", new MedalIssueTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("StoryAppear", new StoryAppearTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("ExpendWarn", new ExpendWarnTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("ExpendPay", new ExpendPayTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("ThingCalc", new ThingCalcTrigger(_school_info, _event_manager));
		_event_producer.RegisterTrigger("Examine", new ExamineTrigger(_school_info, _event_manager));
		
		// 事件处理器
		_event_manager.RegisterHandler("LevelUp", new LevelUpHandler(PopupPanel, _school_info, _event_manager));
		// Handler names must match the _name an event is given, such as "LevelUp" and "LevelDown"
		// set in OnSchoolLevelChange.
		_event_manager.RegisterHandler("LevelDown", new LevelDownHandler(PopupPanel, _school_info, _event_manager));
		// Handlers that take an extra panel, such as TstatePanel, EnrollPanel, BudgetPanel or
		// LoanPanel, receive it alongside the PopupPanel that every handler gets.
		_event_manager.RegisterHandler("HeadEmployStart", new HeadEmployStartHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("HeadEmployWork", new HeadEmployWorkHandler(PopupPanel, _school_info, _event_manager, TstatePanel));
		_event_manager.RegisterHandler("HeadEmployStop", new HeadEmployStopHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("SelfEmployStart", new SelfEmployStartHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("SelfEmployWork", new SelfEmployWorkHandler(PopupPanel, _school_info, _event_manager, TstatePanel));
		_event_manager.RegisterHandler("SelfEmployStop", new SelfEmployStopHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("EnrollStart", new EnrollStartHandler(PopupPanel, _school_info, _event_manager, EnrollPanel));
		_event_manager.RegisterHandler("EnrollWork", new EnrollWorkHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("EnrollStop", new EnrollStopHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("FirstTeachStart", new FirstTeachStartHandler(PopupPanel, _school_info, _event_manager, CoursePanel));
		_event_manager.RegisterHandler("FirstTeachStop", new FirstTeachStopHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("SecondTeachStart", new SecondTeachStartHandler(PopupPanel, _school_info, _event_manager, CoursePanel));
		_event_manager.RegisterHandler("SecondTeachStop", new SecondTeachStopHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("TeacherRetire", new TeacherRetireHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("ThingAppear", new ThingAppearHandler(PopupPanel, _school_info, _event_manager, BudgetPanel, TstatePanel));
		_event_manager.RegisterHandler("ThingResult", new ThingResultHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("StudyUpWork", new StudyUpWorkHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("StudyDownWork", new StudyDownWorkHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("FirstTransferIn", new FirstTransferInHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("FirstTransferOut", new FirstTransferOutHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("SecondTransferIn", new SecondTransferInHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("SecondTransferOut", new SecondTransferOutHandler(PopupPanel, _school_info, _event_manager, LoanPanel));
		_event_manager.RegisterHandler("HighTestBegin", new HighTestBeginHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("HighTestEnd", new HighTestEndHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("HighTestScore", new HighTestScoreHandler(PopupPanel, _school_info, _event_manager, ScorePanel));
		_event_manager.RegisterHandler("HighTestResult", new HighTestResultHandler(PopupPanel, _school_info, _event_manager, AdmitPanel));
		_event_manager.RegisterHandler("HighTestFirst", new HighTestFirstHandler(PopupPanel, _school_info, _event_manager, BudgetPanel));
		_event_manager.RegisterHandler("HighTestElite", new HighTestEliteHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("HighTestBonus", new HighTestBonusHandler(PopupPanel, _school_info, _event_manager, BudgetPanel));
		_event_manager.RegisterHandler("HighTestSpread", new HighTestSpreadHandler(PopupPanel, _school_info, _event_manager, BudgetPanel));
		_event_manager.RegisterHandler("OrganBonus", new OrganBonusHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("ActiveAsk", new ActiveAskHandler(PopupPanel, _school_info, _event_manager, BudgetPanel, SstatePanel));
		_event_manager.RegisterHandler("ActiveHold", new ActiveHoldHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("ContestBegin", new ContestBeginHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("ContestEnd", new ContestEndHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("FixedSponsor", new FixedSponsorHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("MedalIssue", new MedalIssueHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("StoryAppear", new StoryAppearHandler(PopupPanel, _school_info, _event_manager));
		_event_manager.RegisterHandler("ExpendWarn", new ExpendWarnHandler(PopupPanel, _school_info, _event_manager, BudgetPanel));
		_event_manager.RegisterHandler("ExpendPay", new ExpendPayHandler(PopupPanel, _school_info, _event_manager, SheetPanel, OverPanel, LoanPanel));
		_event_manager.RegisterHandler("Examine", new ExamineHandler(PopupPanel, _school_info, _event_manager, ScorePanel));
		_event_manager.RegisterHandler("ExamineBonus", new ExamineBonusHandler(PopupPanel, _school_info, _event_manager, BudgetPanel));
	}

	/// <summary>
	/// Update does not check State, so time and events advance in every state, including Init and
	/// Guide; time is stepped before events each frame.
	/// </summary>
	void Update()
	{
		// 更新时间管理
		_time_manager.Work();

		// 更新事件管理
		_event_manager.Work();
	}

	/// <summary>
	/// 天数改变
	/// </summary>
	void OnDayChange()
	{
		// 执行生成器
		_event_producer.Work();
		
		// 显示最新时间
		ShowControl.RefreshTime(_time_manager.CurrentYear, _time_manager.CurrentMonth, _time_manager.CurrentDay);

		// 自动存档
		if (GameControl.Instance.AutoSave) {
			// Autosave runs on every day change while the option is on, and it writes to the auto
			// slot rather than the manual one.
			SaveData(true);
		}
	}

	/// <summary>
	/// 月份改变
	/// </summary>
	void OnMonthChange()
	{
	}

	/// <summary>
	/// 学校姓名改变
	/// </summary>
	/// <param name="value">Value.</param>
	void OnNameChange(string value)
	{
		// 显示最新学校姓名
		ShowControl.RefreshName(value);
	}

	/// <summary>
	/// 学校资金改变
	/// </summary>
	/// <param name="value">Value.</param>
	void OnSchoolMoneyChange(long value)
	{
		// 显示最新学校资金
		ShowControl.RefreshMoney(value);
	}

	/// <summary>
	/// 学校等级改变
	/// </summary>
	/// <param name="old_level">Old level.</param>
	void OnSchoolLevelChange(int old_level)
	{
		// 生成升级降级事件
		int new_level = _school_info.Level;
		// The handler receives the old level and reads the new one from SchoolInfo; equal
		// levels fall through to "LevelDown".
		EventInfo ev = _event_manager.AllocEvent();
		// The event carries both levels in _args, so the handler does not have to recompute the
		// change.
		ev._args["old_level"] = old_level;
		ev._args["new_level"] = new_level;
		// Example: a rise from level 2 to 3 queues LevelUp with old_level 2 and new_level 3; a
		// drop from 3 to 2 queues LevelDown.
		if (new_level > old_level) {
			ev._name = "LevelUp";
		}else {
			ev._name = "LevelDown";
		}
		// The event is appended to the event manager's queue here rather than handled directly.
		_event_manager.AppendEvent(ev);

		// 显示最新学校声望
		ShowControl.RefreshSchool(_school_info.Prestige);
	}

	/// <summary>
	/// 学校声望改变
	/// </summary>
	/// <param name="value">Value.</param>
	void OnSchoolPrestigeChange(int value)
	{
		// 显示最新学校声望
		ShowControl.RefreshSchool(value);
	}

	/// <summary>
	/// 教师总数改变
	/// </summary>
	/// <param name="value">Value.</param>
	void OnTeacherCountChange(int value)
	{
		// 显示最新教师总数
		ShowControl.RefreshTeacher(value);
	}

	/// <summary>
	/// 学生总数改变
	/// </summary>
	/// <param name="value">Value.</param>
	void OnStudentCountChange(int value)
	{
		// 显示最新学生总数
		ShowControl.RefreshStudent(value);
	}

	/// <summary>
	/// 教师业务事件
	/// </summary>
	void OnTeacherPrompt(string info)
	{
		// 显示最新通知
		ShowControl.AppendPrompt(info, 1);
	}

	/// <summary>
	/// 后勤业务更换
	/// </summary>
	void OnHardwarePrompt(string info)
	{
		// 显示最新通知
		ShowControl.AppendPrompt(info, 1);
	}

	/// <summary>
	/// 政策失效
	/// </summary>
	void OnPolicyStop(int value)
	{
		// 生成政策失效事件
		_event_producer.StopPolicy(value);
	}

	/// <summary>
	/// 保存游戏数据
	/// </summary>
	public void SaveData(bool is_auto = false)
	{
		// 组织游戏数据
		Hashtable data = new Hashtable();
		// StartOld reads back the keys school, eventmgr, eventpdr, year, month and day, so
		// renaming one here breaks loading of saves written under the old key.
		data["school"] = _school_info.Pack();
		data["eventmgr"] = _event_manager.Pack();
		data["eventpdr"] = _event_producer.Pack();
		data["year"] = _time_manager.CurrentYear;
		data["month"] = _time_manager.CurrentMonth;
		data["day"] = _time_manager.CurrentDay;

		// 数据存档
		if (is_auto) {
			// The is_auto flag picks the slot, and StartOld must be called with the same flag to
			// read that slot back.
			GameControl.Instance.DataManager.SaveAuto(MiniJson.jsonEncode(data));
		}else {
			GameControl.Instance.DataManager.Save(MiniJson.jsonEncode(data));
		}
	}

	/// <summary>
	/// 开始旧游戏
	/// </summary>
	public void StartOld(SaveItem data, bool is_auto)
	{
		// 读取游戏数据
		string str_saves = string.Empty;
		// The slot is chosen by is_auto, while data supplies the player name and a fallback date.
		if (is_auto) {
			str_saves = GameControl.Instance.DataManager.LoadAuto();
		} else {
			str_saves = GameControl.Instance.DataManager.Load();
		}
		// If the decoded value is not a Hashtable, saves is null and the ContainsKey call below
		// throws a NullReferenceException.
		Hashtable saves = MiniJson.jsonDecode(str_saves) as Hashtable;

		// 初始化时间管理
		if (saves.ContainsKey("year") && saves.ContainsKey("month") && saves.ContainsKey("day")) {
			// The date is taken from the save only when all three keys exist; each value goes
			// through ToString before int.Parse, so its text must be a whole number.
			_time_manager.Init(int.Parse(saves["year"].ToString()), int.Parse(saves["month"].ToString()), int.Parse(saves["day"].ToString()));					
		} else {
			// For saves without date keys, the date comes from the SaveItem instead.
			_time_manager.Init(data.Year, data.Month, data.Day);					
		}

		// 初始化学校信息
		_school_info.Init(saves["school"] as Hashtable);

		// 初始化事件管理
		_event_manager.Init(saves["eventmgr"] as Hashtable);

		// 初始化事件生成
		_event_producer.Init(saves["eventpdr"] as Hashtable);

		// 初始化校区大小
		int area = ConfManager.Instance.SchoolParams["AreaInit"];
		// Raises the area to the configured starting area for a save that holds less.
		if(area > _school_info.Area){
			// Example: with AreaInit 100 and a saved area of 80, IncreaseArea(20) brings it to
			// 100; a saved area of 120 is left unchanged.
			_school_info.IncreaseArea(area - _school_info.Area);
		}

		// 重新计算校园声望
		_school_info.CalcPrestige();

		// 重置通知版
		ShowControl.ResetPrompt();
		
		// 显示最新人物姓名
		ShowControl.RefreshName(data.Name);
		
		// 显示最新年月日
		ShowControl.RefreshTime(_time_manager.CurrentYear, _time_manager.CurrentMonth, _time_manager.CurrentDay);

		// 显示最新资金
		ShowControl.RefreshMoney(_school_info.Money);
		
		// 显示最新学校声望
		ShowControl.RefreshSchool(_school_info.Prestige);
		
		// 显示最新教师总数
		ShowControl.RefreshTeacher(_school_info.TeacherInfo.TotalCount);
		
		// 显示最新学生总数
		ShowControl.RefreshStudent(_school_info.StudentInfo.TotalCount1);

		// 切换游戏状态
		if (!_school_info.Break) {
			// A save with Guide still false reopens the tutorial, and OnGuideCompleted then adds
			// the starting money and area; otherwise play resumes directly in Work.
			if(!_school_info.Guide) {
				OverPanel.SetActive (false);
				State = StageState.Guide;
				GuideControl.Show(OnGuideCompleted);
			} else {
				OverPanel.SetActive(false);
				State = StageState.Work;
			}
		} else {
			// 显示游戏结束面板
			OverPanel.GetComponent<OverControl>().Show();
			// A broken school shows the game-over panel and leaves the state at Init instead of
			// entering play.
			State = StageState.Init;
		}

		// 打开底部广告
		ShowBannerAd();
	}

	/// <summary>
	/// 开始新游戏
	/// </summary>
	public void StartNew(string name)
	{
		// Every new game starts on day 1 of month 7 of year 1, and RefreshTime below shows these
		// same values.
		int year = 1;
		int month = 7;
		int day = 1;
		
		// 初始化时间管理
		_time_manager.Init(year, month, day);
		
		// 初始化学校信息
		_school_info.Init(name);

		// 初始化事件管理
		_event_manager.Reset();

		// 初始化事件生成
		_event_producer.Reset();

		// 重置通知版
		ShowControl.ResetPrompt();
		
		// 显示最新人物姓名
		ShowControl.RefreshName(name);
		
		// 显示最新年月日
		ShowControl.RefreshTime(year, month, day);

		// 显示最新资金
		ShowControl.RefreshMoney(_school_info.Money);

		// 显示最新学校声望
		ShowControl.RefreshSchool(_school_info.Prestige);
		
		// 显示最新教师总数
		ShowControl.RefreshTeacher(_school_info.TeacherInfo.TotalCount);
		
		// 显示最新学生总数
		ShowControl.RefreshStudent(_school_info.StudentInfo.TotalCount1);

		// Hides a game-over panel that an earlier StartOld may have shown for a broken save.
		OverPanel.SetActive (false);
		// 切换游戏状态
		State = StageState.Guide;
		// Play does not start here; State moves to Work only when the guide invokes
		// OnGuideCompleted.
		GuideControl.Show(OnGuideCompleted);
	}

	/// <summary>
	/// 新手指南完成
	/// </summary>
	void OnGuideCompleted()
	{
		// 标记已完成
		_school_info.Guide = true;

		// 初始学校参数
		_school_info.IncreaseMoney(ConfManager.Instance.SchoolParams["MoneyInit"]);
		// Guide is set before these grants, so a later save reloads straight into Work. The
		// starting area is added on top of whatever area Init left, whereas StartOld only tops the
		// area up to AreaInit.
		_school_info.IncreaseArea(ConfManager.Instance.SchoolParams["AreaInit"]);
		// Prestige is recalculated after money and area change, and before the producer runs for
		// the first time.
		_school_info.CalcPrestige();
		
		// 生成初始事件
		_event_producer.Work();

		// 切换游戏状态
		State = StageState.Work;

		// 打开底部广告
		ShowBannerAd();
	}

	/// <summary>
	/// 打开广告
	/// </summary>
	private void ShowBannerAd()
	{
		// Called at the end of StartOld and again in OnGuideCompleted, so a loaded game that goes
		// through the guide requests the banner twice.
		AdsControl.Instance.ShowBanner();
	}
}
