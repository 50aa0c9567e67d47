/*
 * Shows per-grade student growth figures behind a row of grade tabs. On Show, ShowUpData has
 * SetUpItem map the first three tabs to grades 3, 2 and 1. Tabs past those, or whose grade has no
 * data, are hidden, and each visible tab's click is bound to OnButtonClick. The first visible tab
 * is then clicked in code, so opening the panel selects it; with no visible tab, the message and
 * prompt panels show instead of the list. OnButtonClick tints the chosen tab and reloads the list
 * through ShowData.
 */
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SstateControl : MonoBehaviour
{
	public Color ChoseColor;
	public GameObject PromptPanel;

	public GameObject MsgPanel;

	public GameObject UpPanel;
	public ListControl ListControl;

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

        MsgPanel.SetActive(false);
        UpPanel.SetActive(true);
		ShowUpData ();
	}

	public void Hide() 
	{
        gameObject.SetActive(false);
	}
	
	public void OnCloseClick()
	{
		Hide ();
		
		if (_close_event != null)
		{
			_close_event();
		}
    }

    /// <summary>
    /// 显示Up数据
    /// </summary>
    private void ShowUpData()
    {
        // 显示到第一个非空年级
        Transform first = null;
        Transform tab = null;
        Transform tabs = UpPanel.transform.GetChild(0);
        for (int i = 0; i < tabs.childCount; i++)
        {
            tab = tabs.GetChild(i);
            // Every tab is set up even after the first is found, so the later tabs also get their
            // listeners and visibility.
            if (SetUpItem(i, tab) && first == null)
            {
				first = tab;
            }
        }

        if (first == null)
        {
            MsgPanel.SetActive(true);
            PromptPanel.SetActive(true);
            ListControl.gameObject.SetActive(false);
        }
        else
        {
            MsgPanel.SetActive(false);
            PromptPanel.SetActive(false);
            ListControl.gameObject.SetActive(true);
            first.GetComponent<Button>().onClick.Invoke();
        }
    }

    private void ShowData(int grade, ref int index, ref float height)
    {
        GradeInfo info = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, false);
        ShowItem(index, "学习成长", info.DayStudy, ref height);
        index++;
        ShowItem(index, "素质成长", info.DayQualt, ref height);
        index++;
        ShowItem(index, "素质总值", info.GetQualtPoint(), ref height);
        index++;
        ShowItem(index, "情绪成长", info.DayEmotn, ref height);
        index++;
        ShowItem(index, "情绪总值", info.GetEmotnPoint(), ref height);
        index++;

        // The prompt panel shows only when the five rows together added no height.
        if (height == 0.0f)
        {
            PromptPanel.SetActive(true);
        }
        else
        {
            PromptPanel.SetActive(false);
        }
    }

	private bool SetUpItem(int index, Transform form)
    {
        int grade = -1;
        Button button = form.GetComponent<Button>();
        Text text = form.GetChild(0).GetComponent<Text>();
		// Show runs this on every opening, so old listeners are cleared first to keep each tab at
		// one click handler.
		button.onClick.RemoveAllListeners();
		switch (index)
		{
			case 0:
				grade = 3;
				break;
			case 1:
				grade = 2;
				break;
			case 2:
				grade = 1;
				break;
			default:
                form.gameObject.SetActive(false);
				return false;
		}
		if (StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, false) == null)
        {
            form.gameObject.SetActive(false);
			return false;
        }
		text.text = ConfManager.Instance.StudentGrades[grade].name;
		// Each call has its own grade and form, so each tab's handler keeps the grade it was set
		// up with.
		button.onClick.AddListener(delegate() { OnButtonClick(grade, form); });
        form.gameObject.SetActive(true);
        return true;
	}

    /// <summary>
    /// 显示item
    /// </summary>
    private void ShowItem(int index, string name, float value, ref float height)
    {
        Transform item = ListControl.GetChild(index, "Prefab/SstateItem");
        item.GetChild(0).GetComponent<Text>().text = name;
        // Values show with two decimals, e.g. 3.456 becomes 3.46.
        item.GetChild(1).GetComponent<Text>().text = string.Format("{0:F2}", value);
		
		item.gameObject.SetActive(true);
		height += item.GetComponent<RectTransform>().sizeDelta.y;
    }

	
	private void OnButtonClick(int grade, Transform form)
    {
        Image image;
        Transform tab;
        Transform tabs = UpPanel.transform.GetChild(0);
        for (int i = 0; i < tabs.childCount; i++)
        {
            tab = tabs.GetChild(i);
            image = tab.GetComponent<Image>();

            // Hidden tabs keep their color; only visible tabs are set to ChoseColor or white.
            if (!tab.gameObject.activeSelf)
            {
                continue;
            }
            
            if (tab == form)
            {
                image.color = ChoseColor;
            }
            else
            {
                image.color = Color.white;
            }
        }

        ListControl.LoadData(delegate(ref int index, ref float height)
        {
            ShowData(grade, ref index, ref height);
        });
    }
}
