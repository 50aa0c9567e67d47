/*
 * Keeps a status display current and runs a single scrolling prompt line. The Refresh methods
 * write date, name, money, school level and head counts into their text fields. Each frame Update
 * calls ShowPrompt, which starts the next queued message in red when nothing is scrolling. With
 * the queue empty it starts the next showable configured message instead. AysncPrompt slides the
 * text from right to left and clears _prompt_showing one second after the run ends, so a later
 * frame can pick the next message. ResetPrompt stops any running scroll and empties the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HeadMaster.Base;
using HeadMaster.Conf;

public class ShowControl : MonoBehaviour
{
	public Text YearText;
	public Text MonthText;
	public Text DayText;

	public Text NameText;
	public Text MoneyText;
	public Text SchoolText;
	public Text TeacherText;
	public Text StudentText;

	public GameObject PromptObj;

	public float MoveSpeed = 8.0f;
	public float MoveTime = 0.03f;

	/// <summary>
	/// While _prompt_showing is true a message is still scrolling, so Update starts no new one.
	/// </summary>
	private bool _prompt_showing;
	private int _prompt_index;
	/// <summary>
	/// Width of SchoolText's rect, read once in Awake and used as the width of the scroll path.
	/// </summary>
	private float _prompt_width;
	private Queue<string> _prompt_queue;
	private Coroutine _prompt_coroutine;

	// Use this for initialization
	void Awake ()
	{
		_prompt_index = 0;
		_prompt_showing = false;
		_prompt_coroutine = null;
		_prompt_queue = new Queue<string>();
		_prompt_width = SchoolText.gameObject.GetComponent<RectTransform>().sizeDelta.x;
	}

	// Update is called once per frame
	void Update ()
	{
		ShowPrompt();
	}

	/// <summary>
	/// 重置提示语
	/// </summary>
	public void ResetPrompt()
	{
		_prompt_index = 0;
		_prompt_showing = false;
		_prompt_queue.Clear ();
		if (_prompt_coroutine != null)
		{
			StopCoroutine(_prompt_coroutine);
			_prompt_coroutine = null;
		}
	}

	public void RefreshTime(int year, int month, int day)
	{
		YearText.text = year.ToString();
		MonthText.text = month.ToString();
		DayText.text = day.ToString();
	}

	public void RefreshName(string name)
	{
		NameText.text = name;
	}

	public void RefreshMoney(long money)
	{
		MoneyText.text = CommonTool.ValueToCStr (money);
	}

	public void RefreshSchool(int prestige)
	{
		SchoolText.text = ConfManager.Instance.SchoolLevels [StageManager.Instance.SchoolInfo.Level].name +
			"（" + prestige + "）";
	}

	public void RefreshTeacher(int count)
	{
		TeacherText.text = count.ToString () + "人";
	}
	public void RefreshStudent(int count)
	{
		StudentText.text = count.ToString () + "人";
	}

	public void AppendPrompt(string msg, int count)
	{
		// Counts the copies of msg already queued, so a call tops the queue up to count copies
		// rather than adding count more; e.g. with two queued and count 3 one is enqueued, and a
		// count at or below the queued copies adds none.
		int repeat = 0;
		foreach (string item in _prompt_queue)
		{
			if (msg == item)
			{
				repeat++;
			}
		}
		for (int i = repeat; i < count; i++)
		{
			_prompt_queue.Enqueue (msg);
		}
	}

	private void ShowPrompt()
	{
		// No new prompt starts while one is scrolling or while the stage is in SelectName, so
		// queued messages wait until then.
		if (_prompt_showing || StageManager.Instance.State == StageState.SelectName)
		{
			return;
		}

		if (_prompt_queue.Count > 0)
		{
			ShowPrompt (_prompt_queue.Dequeue (), true);
		}
		else
		{
			PromptMsg msg = GetPromptConf ();
			if (msg != null)
			{
				ShowPrompt (msg.info, msg.important != 0);
			}
		}
	}

	/// <summary>
	/// Returns the next configured message whose show is nonzero, cycling round the list; the index
	/// wraps to 0 after the last entry. Each call advances by at most one full pass, so with no
	/// showable entry, or an empty list, it returns null.
	/// </summary>
	private PromptMsg GetPromptConf()
	{
		PromptMsg info = null;
		for (int i = 0; i < ConfManager.Instance.PromptMsgs.Count; i++)
		{
			info = ConfManager.Instance.PromptMsgs[_prompt_index];
			_prompt_index++;
			if (_prompt_index == ConfManager.Instance.PromptMsgs.Count)
			{
				_prompt_index = 0;
			}

			if (info.show != 0)
			{
				return info;
			}
		}
		return null;
	}

	private void ShowPrompt(string msg, bool important)
	{
		_prompt_showing = true;
		_prompt_coroutine = StartCoroutine (AysncPrompt (msg, important));
	}

	public IEnumerator AysncPrompt(string msg, bool important)
	{
		Text text = PromptObj.GetComponent<Text>();
		text.text = msg;
		if (important)
		{
			text.color = Color.red;
		}
		else
		{
			text.color = Color.black;
		}
		yield return null;

		float new_width = PromptObj.GetComponent<RectTransform>().sizeDelta.x;
		// The start and end points lie half the path plus half the message from local x 0; e.g. a
		// path 400 wide and text 200 wide give xpoint 300, so the text scrolls from 300 to -300.
		float xpoint = _prompt_width / 2 + new_width / 2;
		float mpoint = xpoint;
		PromptObj.transform.localPosition = new Vector3(mpoint, PromptObj.transform.localPosition.y, PromptObj.transform.localPosition.z);
		yield return null;
		
        while (mpoint > -xpoint)
        {
			// The text moves MoveSpeed units every MoveTime seconds; with the defaults 8 and 0.03,
			// the 600-unit run above takes 75 steps, at least 2.25 seconds.
			mpoint -= MoveSpeed;
			PromptObj.transform.localPosition = new Vector3(mpoint, PromptObj.transform.localPosition.y, PromptObj.transform.localPosition.z);
			yield return new WaitForSeconds(MoveTime);
		}

		// Parks the text ten path widths out to the right, then waits a second before the next
		// message may start.
		PromptObj.transform.localPosition = new Vector3(_prompt_width * 10 + xpoint, PromptObj.transform.localPosition.y, PromptObj.transform.localPosition.z);
		yield return new WaitForSeconds(1.0f);
		_prompt_showing = false;
	}

	private void FinishPrompt()
	{
        _prompt_showing = false;
	}
}
