/*
 * Lets the player spend money on promotion to raise repute. Show looks up the tier for the
 * school's current repute. It displays how much repute remains below the tier's spread_limit and
 * the most money that may be spent, or no cap when spread_limit is 0. OnConfirmClick checks the
 * typed amount against that cap, deducts it through DecreaseMoney and turns it into repute at one
 * point per money_point.
 */
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpreadControl : MonoBehaviour
{
	public Text NowText;
	public Text NowExtra;

	public Text UpText; // 距离下一等级的声望值
	public Text UpExtra;

	public Text UseExtra; // 限制

	public Text PromptText;

	public InputField UseInput;

    public BudgetControl BudgetControl; // 财政界面

	private UnityAction _close_event;

	// Use this for initialization
	void Awake ()
	{
        _close_event = null;
	}

	public void Show(UnityAction close_event)
	{
        gameObject.SetActive(true);

        _close_event = close_event;
		
		// 宣传界面
		int repute = StageManager.Instance.SchoolInfo.Repute;
		SchoolRepute repute_c = ConfManager.Instance.GetSchoolRepute(repute);
		// 现有声望
		NowText.text = repute.ToString();
		// 当前声望等级
		NowExtra.text = repute_c.name;
		// 最大宣传值
		if (repute_c.spread_limit == 0)
		{
			UpText.text = "不能升级";
			UseExtra.text = "没有限制";
		}
		else
		{
			// Cap example: repute 80 with spread_limit 100 and money_point 500 needs 20 points, so
			// at most 10000 may be spent; the product is computed as a long so a large cap does
			// not overflow int.
			int need_repute = repute_c.spread_limit - repute;
			long need_money = need_repute;
			need_money *= repute_c.money_point;
			UpText.text = need_repute.ToString ();
			UseExtra.text = string.Format ("最大{0}", CommonTool.ValueToCStr(need_money));
		}
		// 提升提示语
		UpExtra.text = string.Format("每{0}增加1点", CommonTool.ValueToCStr(repute_c.money_point));
	}

	public void Hide() 
	{
        gameObject.SetActive(false);
	}

    public void OnConfirmClick()
	{
		if (string.Empty == UseInput.text)
        {
            PromptText.text = "请先输入金额！";
			PromptText.gameObject.SetActive (true);
            return;
        }

        SchoolInfo school_info = StageManager.Instance.SchoolInfo;
        long use_money = long.Parse(UseInput.text);
        int repute = school_info.Repute;
		SchoolRepute repute_c = ConfManager.Instance.GetSchoolRepute(repute);
        if (repute_c.spread_limit != 0)
		{
			long need_money = repute_c.spread_limit - repute;
			need_money *= repute_c.money_point;
			if (need_money < use_money)
			{
				PromptText.text = "金额超过最大限制！";
				PromptText.gameObject.SetActive (true);
				return;
			}
		}
		if (!school_info.DecreaseMoney(use_money))
		{
			PromptText.text = "宣传费用不足！";
			PromptText.gameObject.SetActive (true);
			return;
		}
		// Integer division drops the remainder: spending 1200 at money_point 500 gains 2 repute,
		// while the full 1200 has been deducted.
		int gained_repute = (int)(use_money / repute_c.money_point);
		school_info.IncreaseRepute(gained_repute);

		Hide ();

		if (_close_event != null)
		{
			_close_event();
		}
    }

    public void OnCancelClick()
	{
		Hide ();

		if (_close_event != null)
		{
			_close_event();
		}
    }

    public void OnBudgetClick()
	{
		BudgetControl.Show (null);
    }
}
