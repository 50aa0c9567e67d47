/*
 * Drives registered EventTrigger objects from the school calendar and the configuration tables.
 * Each Work call runs point triggers first, then date-range triggers, then policy triggers,
 * reading the date from the school's time manager. Triggers are looked up by the key each
 * configuration row names, so they must be registered before Work or Init runs. Pack and Init save
 * and restore only each trigger's IsWork flag.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Event;

public class EventProducer : IEventProducer
{
	private StageManager _stage_manager;
	private Dictionary<string, EventTrigger> _trigger_dict;
	
	// 构造函数
	public EventProducer(StageManager manager)
	{
		_stage_manager = manager;
		_trigger_dict = new Dictionary<string, EventTrigger>();
	}

	// 触发
	public void Work()
	{
		WorkPoint();
		WorkFixed();
		WorkPolicy();
	}

	// 触发固定事件
	private void WorkFixed()
	{
		EventTrigger trigger;
		int month = _stage_manager.SchoolInfo.TimeManager.CurrentMonth;
		int day = _stage_manager.SchoolInfo.TimeManager.CurrentDay;

		foreach (TriggerFixed trigger_conf in ConfManager.Instance.TriggerFixeds) {
			// A configuration key with no registered trigger is logged by its key and skipped.
			if (!_trigger_dict.ContainsKey(trigger_conf.key)) {
				Debug.LogError(trigger_conf.key);
				continue;
			}

			// The begin day only starts the trigger and the end day only stops it; Work runs only
			// on the days strictly between the two.
			if (month == trigger_conf.begin_month && day == trigger_conf.begin_day) {
				trigger = _trigger_dict[trigger_conf.key];
				trigger.Start();
			} else if (month == trigger_conf.end_month && day == trigger_conf.end_day) {
				trigger = _trigger_dict[trigger_conf.key];
				trigger.Stop();
			} else {
				int temp_month = month;
				int temp_month_stop = trigger_conf.end_month;
				// A range that crosses the new year is unrolled by adding 12 to the months.
				// Example: begin 11/10, end 2/5 and date 1/20 give a stop month of 14 and a
				// current month of 13. That lies after 11/10 and before 14/5, so Work runs.
				if (trigger_conf.begin_month > trigger_conf.end_month) {
					temp_month_stop += 12;
					if (temp_month < trigger_conf.begin_month) {
						temp_month += 12;
					}
				}
				if ((temp_month == trigger_conf.begin_month && day > trigger_conf.begin_day) || (temp_month > trigger_conf.begin_month)) {
					if ((temp_month == temp_month_stop && day < trigger_conf.end_day) || (temp_month < temp_month_stop)) {
						trigger = _trigger_dict[trigger_conf.key];
						trigger.Work();
					}
				}
			}
		}
	}

	// 触发时点事件
	private void WorkPoint()
	{
		EventTrigger trigger;
		int year = _stage_manager.SchoolInfo.TimeManager.CurrentYear;
		int month = _stage_manager.SchoolInfo.TimeManager.CurrentMonth;
		int day = _stage_manager.SchoolInfo.TimeManager.CurrentDay;

		foreach (TriggerPoint trigger_conf in ConfManager.Instance.TriggerPoints) {
			if (!_trigger_dict.ContainsKey(trigger_conf.key)) {
				Debug.LogError(trigger_conf.key);
				continue;
			}
			
			// A positive year limits the trigger to years divisible by it; zero or less means
			// every year.
			if (trigger_conf.year > 0 && year % trigger_conf.year != 0) {
				continue;
			} else if (month == trigger_conf.month && day == trigger_conf.day) {
				// A point trigger runs Start, Work and Stop within the same call.
				trigger = _trigger_dict[trigger_conf.key];
				trigger.Start();
				trigger.Work();
    			trigger.Stop();
			} else if (trigger_conf.month < 0 && day == trigger_conf.day) {
				trigger = _trigger_dict[trigger_conf.key];
				trigger.Start();
				trigger.Work();
    			trigger.Stop();
			} else if (trigger_conf.month < 0 && trigger_conf.day < 0) {
				trigger = _trigger_dict[trigger_conf.key];
				trigger.Start();
				trigger.Work();
    			trigger.Stop();
			}
		}
	}

	// 触发政策事件
	private void WorkPolicy()
	{
		EventTrigger trigger;
		foreach (SchoolPolicy policy_conf in ConfManager.Instance.SchoolPolicy2s.Values) {
			if (policy_conf.trigger == null) {
				continue;
			}
			if (!_stage_manager.SchoolInfo.PolicyInfo.HasExist(policy_conf.id)) {
				continue;
			}

			trigger = _trigger_dict[policy_conf.trigger];
			// While IsWork is false, the trigger is started and its Work waits until the next
			// call.
			if (!trigger.IsWork) {
				trigger.Start();
				continue;
			}
			trigger.Work();
		}
	}

	// 停止政策事件
	public void StopPolicy(int id)
	{
		// Stops the policy's trigger at once, whatever the date.
		SchoolPolicy policy_conf = ConfManager.Instance.SchoolPolicy2s[id];
		if (policy_conf == null || policy_conf.trigger == null) {
			return;
		}
		if (_trigger_dict.ContainsKey(policy_conf.trigger)) {
			_trigger_dict[policy_conf.trigger].Stop();
		}
	}

	// 初始化
	public void Reset()
	{
        // Registrations are kept; only the flags are cleared.
        foreach (EventTrigger iter in _trigger_dict.Values){
            iter.IsWork = false;
        }
	}

	// 激活
	public void Init(Hashtable table)
	{
		Reset();
		if (table == null) {
			return;
		}

		if (table.ContainsKey("flags")) {
			string name;
			foreach (DictionaryEntry iter in table["flags"] as Hashtable) {
				name = iter.Key.ToString();
				if (_trigger_dict.ContainsKey(name)) {
					// Flags are stored as the strings Pack writes, which bool.Parse reads back;
					// names with no registered trigger are ignored.
					_trigger_dict[name].IsWork = bool.Parse(iter.Value.ToString());
				}
			}
		}
	}

	// 打包
	public Hashtable Pack()
	{
		Hashtable root_table = new Hashtable();

		Hashtable trigger_table = new Hashtable();
		foreach (KeyValuePair<string, EventTrigger> iter in _trigger_dict) {
			trigger_table[iter.Key] = iter.Value.IsWork.ToString();
		}
		root_table["flags"] = trigger_table;

		return root_table;
	}

	// 获取触发器
	public EventTrigger GetEventTrigger(string name)
	{
		if (!_trigger_dict.ContainsKey(name)) {
			return null;
		}
		return _trigger_dict[name];
	}

	// 注册触发器
	public void RegisterTrigger(string name, EventTrigger trigger)
	{
		_trigger_dict[name] = trigger;
	}

	// 取消注册
	public void UnRegisterTrigger(string name)
	{
		_trigger_dict.Remove(name);
	}
}
