/*
 * Shows a status sheet for the current school, filled from StageManager.Instance.SchoolInfo each
 * time Show runs or a sub-panel closes. NameControl, SpreadControl and LoanControl are opened with
 * a callback that reruns InitData, so changes made there appear on return. The prestige and score
 * panels get no callback. The close callback passed to Show is kept and called on each close
 * click.
 */
using HeadMaster.Conf;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StatusControl : MonoBehaviour
{
	public Text NameText;
	public Text PrestigeText;
	public Text ScoreText;
	public Text ReputeText;
	public Text LoanText;
	public Text SfeelText;
	public Text TfeelText;
	public Text OfeelText;
	public ListControl ListControl;
	public PromptControl PromptControl;
	public NameControl NameControl;
	public PrestigeControl PrestigeControl;
	public PointControl PointControl;
	public SpreadControl SpreadControl;
	public LoanControl LoanControl;

	/// <summary>
	/// Holds the callback from the latest Show until the next Show replaces it; it may be null.
	/// </summary>
	private UnityAction _close_event;

	void Awake()
	{
		_close_event = null;
	}
	
	/// <summary>
	/// 显示面板
	/// </summary>
	public void Show(UnityAction close_event)
	{
		gameObject.SetActive(true);			
		_close_event = close_event;

		InitData();
	}

	protected void InitData()
	{
		// 获取记录信息
		var school_info = StageManager.Instance.SchoolInfo;
		
		// 学校名称
		NameText.text = school_info.Name;
		
		// 学校声望
		PrestigeText.text = school_info.Prestige.ToString();
		
		// 学校评分
		ScoreText.text = school_info.CalcScore().ToString();

		// 社会声誉
		ReputeText.text = school_info.Repute.ToString();

		// 剩余贷款
		LoanText.text = school_info.RestLoan.ToString();

		// 学生满意
		SfeelText.text = school_info.StudentFeel.ToString();

		// 教师满意
		TfeelText.text = school_info.TeacherFeel.ToString();

		// 校务满意
		OfeelText.text = school_info.OrganiseFeel.ToString();
	}

	/// <summary>
	/// 隐藏面板
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// 关闭按钮点击事件
	/// </summary>
	public void OnCloseClick()
	{
		Hide ();
		
		// 调用关闭回调函数
		if (_close_event != null) {
			_close_event();
		}
	}

	/// <summary>
	/// 学校名片按钮点击事件
	/// </summary>
	public void OnNameClick()
	{
		NameControl.Show (delegate() {
			InitData();			
		});
	}
	
	/// <summary>
	/// 校区规划按钮点击事件
	/// </summary>
	public void OnSpreadClick()
	{
		SpreadControl.Show (delegate() {
			InitData();			
		});
	}
	
	/// <summary>
	/// 学校贷款按钮点击事件
	/// </summary>
	public void OnLoanClick()
	{
		// 验证贷款额度
		var school_info = StageManager.Instance.SchoolInfo;
		// Any outstanding loan blocks a new one. With RestLoan 500 the LoanLimit prompt opens and
		// the loan panel stays closed, and only at 0 or below does LoanControl open.
		if(school_info.RestLoan > 0){
			var level = ConfManager.Instance.SchoolLevels[school_info.Level];
			var prompt_info = ConfManager.Instance.PromptInfos["LoanLimit"];
			PromptControl.SetTitle(prompt_info.title);
			PromptControl.SetContent(prompt_info.content);
			PromptControl.SetButton(PromptButton.Middle, prompt_info.middle, () => {
				PromptControl.Hide();
			});
			PromptControl.Show();
			return;
		}

		// 打开贷款面板
		LoanControl.Show (delegate() {
			InitData();			
		});
	}
	
	/// <summary>
	/// 学校声望按钮点击事件
	/// </summary>
	public void OnPrestigeClick()
	{
		PrestigeControl.Show(null);
	}

	/// <summary>
	/// 学生评分按钮点击事件
	/// </summary>
	public void OnScoreClick()
	{
		PointControl.Show(null);
	}
}
