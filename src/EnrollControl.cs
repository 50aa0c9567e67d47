/*
 * Drives the enrolment panel. Show fills the fee and spending dropdowns with the options for the
 * school's current level. OnValueChanged then turns the two chosen values into an expected intake
 * and a capped limit, and writes both into the panel's texts. OnConfirmClick reads those texts
 * back, so it depends on Show having run first. It checks the typed plan, deducts the spending,
 * hides the panel, starts enrolment and calls the callback passed to Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;

public class EnrollControl : MonoBehaviour 
{
    //界面上的文本
    public Text PromptText;
	public Text ExpectText;
    public Text ActualText;
    public Text ActualPrompt;
    public Text PlanPrompt;
    //界面上的输入框
    public InputField PlanInput;
    //界面上的下拉选择表
    public Dropdown ChargeDrop;
    public Dropdown CostDrop;
    //学校情况界面
    public HstateControl HstateControl;
    public EhelpControl EhelpControl;
    //成功时处理事件
    private UnityAction _close_event;
    //唤醒函数
    void Awake () 
	{
        _close_event = null;
        // The prompt stays hidden until one of the confirm checks fails.
        PromptText.gameObject.SetActive(false);
	}
    //初始化Charge下拉表
    private void InitChargeDrop()
    {
        // Takes every matching entry from the first list (in dictionary enumeration order) that
        // has at least one entry at the school's level, then stops. If no list matches, the
        // options stay empty and the caption keeps whatever text it had.
        bool found = false;
        ChargeDrop.options.Clear();
        Dropdown.OptionData od;
        int level = StageManager.Instance.SchoolInfo.Level;
        //找到第一个教育评分和当前学校等级相同的记录
        foreach(List<EnrollCharge> list in ConfManager.Instance.EnrollCharges.Values)
        {
			foreach(EnrollCharge ec in list)
            {
                if(ec.school_level == level)
                {
                    od = new Dropdown.OptionData();
                    od.text = ec.charge.ToString();
					ChargeDrop.options.Add(od);
					if(!found)
					{
						found = true;
						// The caption is written directly so that it shows the first match's text,
						// which OnValueChanged parses.
						ChargeDrop.value = 0;
						ChargeDrop.captionText.text = od.text;
					}
                }
            }
            if(found)
            {
                break;
            }
        }        
    }
    //初始化Cost下拉表
    private void InitCostDrop()
    {
        // Uses the same selection rule as InitChargeDrop, applied to the spending table.
        bool found = false;
        CostDrop.options.Clear();
        Dropdown.OptionData od;
        int level = StageManager.Instance.SchoolInfo.Level;
        //找到第一个招生力度和当前学校等级相同的记录
        foreach(List<EnrollSpend> list in ConfManager.Instance.EnrollSpends.Values)
        {
			foreach(EnrollSpend es in list)
            {
                if(es.school_level == level)
                {
                    od = new Dropdown.OptionData();
                    od.text = es.spend.ToString();
					CostDrop.options.Add(od);
					if(!found)
					{
						found = true;
						CostDrop.value = 0;
						CostDrop.captionText.text = od.text;
					}
                }
            }
            if(found)
            {
                break;
            }
        }
    }
    //界面显示
    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;
        // Both dropdowns must be filled before OnValueChanged runs, because it parses their
        // caption texts; the argument it receives is not used.
        InitChargeDrop();     
        InitCostDrop();
        OnValueChanged(0);
    }
    //界面隐藏
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    //刷新界面
    public void OnValueChanged(int value)
    {
        // Returns without touching any text while either caption is empty.
        if(string.Empty == CostDrop.captionText.text)
        {
            return;
        }
        if(string.Empty == ChargeDrop.captionText.text)
        {
            return;
        }
        int spend = int.Parse(CostDrop.captionText.text);
        int charge = int.Parse(ChargeDrop.captionText.text);
        SchoolInfo school_info = StageManager.Instance.SchoolInfo;
        //计算预期结果
        int expect_result = ConfManager.Instance.CalcEnrollCount(school_info.Level, charge, spend, school_info.Repute);
		// Free places left in the buildings; this is negative when the students already exceed
		// capacity.
		int can_enroll = school_info.HardwareInfo.StudentCapacity() - school_info.StudentInfo.TotalCount1;
        //计算实际招生人数限制
        int count_min = ConfManager.Instance.SchoolParams["EnrollMin"];
		// can_count only feeds the capacity prompt and is floored at 0. can_enroll becomes the
		// limit: the free places, capped at the expected count, then raised to the minimum. For
		// example, 30 free and 60 expected gives 30; 30 free and 20 expected gives 20; with a
		// minimum of 40 it gives 40 even if fewer places are free.
		int can_count = can_enroll;
		if(can_count<0)
		{
			can_count = 0;
		}
		if(can_enroll > expect_result)
		{
			can_enroll = expect_result;
		}
        if(can_enroll < count_min)
        {
            can_enroll = count_min;
        }
        //刷新界面
        ExpectText.text = expect_result.ToString();
        ActualText.text = can_enroll.ToString();
		ActualPrompt.text = "建筑还能容纳" + can_count;
        PlanPrompt.text = "最小" + count_min + "最大" + can_enroll;
        // The plan box is pre-filled with the limit, which is the largest plan allowed.
        PlanInput.text = can_enroll.ToString();
    }    
    //状态按钮点击    
    public void OnStateClick()
    {
        HstateControl.Show(null);
    }
    //帮助按钮点击
    public void OnHelpClick()
    {
        EhelpControl.Show(int.Parse(ChargeDrop.captionText.text), null);
    }
    //确认按钮点击
    public void OnConfirmClick()
    {
		//读取本次招生配置
        int spend = int.Parse(CostDrop.captionText.text);
        int charge = int.Parse(ChargeDrop.captionText.text);
        // The expected count and the limit are read back from the texts written by OnValueChanged.
        int expect = int.Parse(ExpectText.text);
        int limit = int.Parse(ActualText.text);
        //读取本次招生计划
        int plan;
        if(!int.TryParse(PlanInput.text, out plan))
        {
            PromptText.text = "请先输入计划招收人数！";
            PromptText.gameObject.SetActive(true);
            return;
        }
        //计算招生人数限制
        int count_min = ConfManager.Instance.SchoolParams["EnrollMin"];
        // The plan must lie between the minimum and the shown limit, both inclusive.
        if(plan<count_min || plan>limit)
        {
            PromptText.text = "计划招收人数不能超出限制哦！";
            PromptText.gameObject.SetActive(true);
            return;
        }
        //检查本次招生计划资金充足性
        SchoolInfo school_info = StageManager.Instance.SchoolInfo;
        // If DecreaseMoney returns false, the panel stays open with a message. The money is
        // deducted before enrolment starts.
        if(!school_info.DecreaseMoney(spend))
        {
            PromptText.text = ConfManager.Instance.PromptKeys["MoneyLess"];
            PromptText.gameObject.SetActive(true);
            return;
        }
        Hide();
        // The last argument is the planned intake as a percent of the expected count, e.g.
        // 30 * 100 / 60 = 50; an expected count of 0 gives a float infinity or NaN, not an exception.
        school_info.EnrollInfo.StartEnroll(spend, charge, plan, plan * 100f / expect);
        //显示结束界面
        if(null != _close_event)
        {
            _close_event();
        }
    }
}
