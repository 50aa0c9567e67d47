/*
 * Runs a three-step creation screen that keeps exactly one of three panels visible at a time and
 * finally joins the game under the entered name. SetPanel hides all three panels before showing
 * the chosen one, and Start opens step 1 with an empty name. OnDoClick refuses an empty name with
 * a visible tip; otherwise it passes the name plus a fixed suffix to GameControl.Join.
 */
using HeadMaster.Conf;
using UnityEngine;
using UnityEngine.UI;

public class CreateManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the instance that woke most recently.
    /// </summary>
    public static CreateManager Instance;

    public Text PromptText;
    public InputField NameInput;

    public GameObject Step1Panel;
    public GameObject Step2Panel;
    public GameObject Step3Panel;

    void Awake()
    {
        CreateManager.Instance = this;
        this.PromptText.gameObject.SetActive(false);
    }

    public void Start()
    {
        this.SetPanel(this.Step1Panel);
        this.NameInput.text = string.Empty;
    }

    #region 公共方法
	/// <summary>
	/// 设置面板
	/// </summary>
    private void SetPanel(GameObject panel)
    {
        this.Step1Panel.SetActive(false);
        this.Step2Panel.SetActive(false);
        this.Step3Panel.SetActive(false);

        panel.SetActive(true);
    }

    /// <summary>
    /// 确认按钮
    /// </summary>
    public void OnYesClick()
    {
        // OnYesClick and OnOkClick both lead to step 3, while OnNoClick leads to step 2.
        this.SetPanel(this.Step3Panel);
    }

    /// <summary>
    /// 取消按钮
    /// </summary>
    public void OnNoClick()
    {
        this.SetPanel(this.Step2Panel);
    }

    /// <summary>
    /// 确认按钮
    /// </summary>
    public void OnOkClick()
    {
        this.SetPanel(this.Step3Panel);
    }

    /// <summary>
    /// 开始按钮
    /// </summary>
    public void OnDoClick()
    {
        if (string.Empty == this.NameInput.text)
        {
            this.PromptText.text = "请先输入名称！";
            this.PromptText.gameObject.SetActive(true);
            return;
        }
		GameControl.Instance.Join(this.NameInput.text + "高中");
    }

    /// <summary>
    /// 输入
    /// </summary>
    public void OnEndEdit(string msg)
    {

    }
    #endregion
}
