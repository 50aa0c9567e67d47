/*
 * Holds a queue of pending EventInfo objects, a pool of reset ones for reuse, and a table of
 * handlers keyed by event name. Each Work call starts the next queued event whose name has a
 * handler. It keeps the stage in Popup state until that handler hands the event back through
 * DeallocEvent. HandleOver then clears the busy flag, after a PopupInter delay when more events
 * are waiting. Pack and Init save and restore the waiting events, with the event being shown
 * placed first.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using HeadMaster.Conf;
using HeadMaster.Event;

/// <summary>
/// Queues events and shows them one at a time. The shown event stays in _handle_event until its
/// handler calls DeallocEvent.
/// </summary>
public class EventManager : IEventManager
{
	/// <summary>
	/// True from the moment a handler is called until HandleOver finishes; while it is true,
	/// HandleStart starts nothing new.
	/// </summary>
	private bool _handle_flag;
	private EventInfo _handle_event;
	private StageManager _stage_manager;
	private Queue<EventInfo> _use_event_queue;
	private Queue<EventInfo> _free_event_queue;
	private Dictionary<string, EventHandler> _handler_dict;
	
	// 构造函数
	public EventManager(StageManager manager)
	{
		_handle_flag = false;
		_handle_event = null;
		_stage_manager = manager;
		_use_event_queue = new Queue<EventInfo>();
		_free_event_queue = new Queue<EventInfo>();
		_handler_dict = new Dictionary<string, EventHandler>();
	}

	// 处理
	public void Work()
	{
		// In any other stage state, both the queue and the state are left untouched.
		if (_stage_manager.State != StageState.Popup && _stage_manager.State != StageState.Work) {
			return;
		}
		if (HandleStart()) {
			_stage_manager.State = StageState.Popup;
		} else {
			_stage_manager.State = StageState.Work;
		}
	}

	// 事件处理
	private bool HandleStart()
	{
		if (_handle_flag) {
			return true;
		}
		while (_use_event_queue.Count > 0) {
			_handle_event = _use_event_queue.Dequeue();
			EventHandler handler = GetEventHandler(_handle_event._name);
			// An event with no registered handler is dropped, and the loop tries the next one.
			if (handler == null) {
				Debug.LogWarning("MsgManager:没有找到事件" + _handle_event._name + "对应处理函数");
				continue;
			}

			// 等待事件处理
			_handle_flag = true;
			// The flag is set before Handle so that a DeallocEvent inside Handle still clears it
			// through HandleOver.
			handler.Handle(_handle_event);

			// 事件处理成功
			return true;
		}

		// 事件处理失败
		return false;
	}

	// 处理结束
	private IEnumerator HandleOver()
	{
		_handle_event = null;
		// When more events are waiting, the flag stays set for PopupInter seconds, which holds
		// back the next popup. When none are waiting, nothing yields first, so the flag is cleared
		// before StartCoroutine returns.
		if (_use_event_queue.Count > 0) {
			yield return new WaitForSeconds(StageManager.Instance.PopupInter);
		}
		_handle_flag = false;
	}

	// 重置
	public void Reset()
	{
		_handle_flag = false;
		_handle_event = null;
		while (_use_event_queue.Count > 0) {
			EventInfo info = _use_event_queue.Dequeue();
			info.Reset();
			_free_event_queue.Enqueue(info);
		}
	}

	// 初始化
	public void Init(Hashtable table)
	{
		Reset();
		if (table == null) {
			return;
		}

		if (table.ContainsKey("uselist")) {
			foreach (object info_table in table["uselist"] as ArrayList) {
				EventInfo info = AllocEvent();
				info.Init(info_table as Hashtable);
				AppendEvent(info);
			}
		}
	}

	// 打包
	public Hashtable Pack()
	{
		ArrayList info_array = new ArrayList();
		Hashtable root_table = new Hashtable();

		// The shown event is packed first, so Init queues it ahead of the others and it is shown
		// again after loading.
		if (_handle_event != null) {
			info_array.Add(_handle_event.Pack());
		}
		foreach (EventInfo info in _use_event_queue) {
			info_array.Add(info.Pack());
		}

		root_table["uselist"] = info_array;
		return root_table;
	}

	// 分配事件
	public EventInfo AllocEvent()
	{
		// Instances in the pool were reset by DeallocEvent or Reset before being queued there.
		if (_free_event_queue.Count > 0) {
			return _free_event_queue.Dequeue();
		}
		return new EventInfo();
	}
    
	// 释放事件
	public void DeallocEvent(EventInfo info)
	{
		// The handler calls this once per shown event; it pools the instance and runs HandleOver
		// on the stage manager.
		info.Reset();
		_free_event_queue.Enqueue(info);
		_stage_manager.StartCoroutine(HandleOver());
	}

	// 插入事件
	public void AppendEvent(EventInfo info)
	{
		_use_event_queue.Enqueue(info);
	}

	// 移出事件
	public EventInfo RemoveEvent()
	{
		if (_use_event_queue.Count > 0) {
			return _use_event_queue.Dequeue();
		}
		return null;
	}

	// 获取事件处理器
	public EventHandler GetEventHandler(string name)
	{
		if (!_handler_dict.ContainsKey(name)) {
			return null;
		}
		return _handler_dict[name];
	}

	// 注册事件处理器
	public void RegisterHandler(string name, EventHandler handler)
	{
		// A second registration under the same name replaces the first.
		_handler_dict[name] = handler;
	}

	// 取消注册
	public void UnRegisterHandler(string name)
	{
		_handler_dict.Remove(name);
	}
}
