/*
 * Runs the teacher detail panel. The left list holds one row per subject plus a total button, and
 * the right list holds the teacher-level rows for the chosen subject, where single teachers can be
 * promoted or fired. Show loads the left list, and that loader ends by clicking the total button,
 * so the right side opens in the all-subjects view. Picking a row highlights it and reloads the
 * right list through ShowRightData. The upgrade and fire buttons share one PromptControl, and only
 * its confirm callbacks change school data, after which they reload the right list for the same
 * subject.
 */
using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

//------当前教师详情限制 1-n
public class TdetailControl : MonoBehaviour {
    #region 字段定义
    //------选中色
    public Color ChoseColor;
    //------全部按钮
    public Button TotalButton;     
    //------左边列表
    public ListControl LeftList;
    //------右边列表
    public ListControl RightList;
    //------提示窗体
    public PromptControl PromptControl;
    //------教师状态
    public TstateControl TstateControl;
    //------教师开支
    public BudgetControl BudgetControl;
    //------关闭事件
    private UnityEngine.Events.UnityAction _close_event;
    #endregion

    #region 组件事件
    void Awake() {
        _close_event = null;
        // The total button passes subject -1, which ShowRightItem treats as the all-subjects view
        // with no upgrade or fire actions.
        TotalButton.onClick.AddListener(() => {
            OnSubjectClick(-1, TotalButton.transform);
        });
    }
    #endregion

    #region 系统回调
    #endregion

    #region 公共方法
    public void Show(UnityEngine.Events.UnityAction close_event) {
        this.gameObject.SetActive(true);
        _close_event = close_event;
        // Remembering the close callback first means OnCloseClick can call it later; the left
        // loader then picks the total view by itself.
        LeftList.LoadData(ShowLeftData);
    }
    public void Hide() {
        this.gameObject.SetActive(false);
    }
    //------关闭事件
    public void OnCloseClick() {
        Hide();
        if (null != _close_event) {
            _close_event();
        }
    }
    #endregion

    #region 私有方法
    //------刷新左侧数据
    private void ShowLeftData(ref int index, ref float height) {
        foreach (var conf in ConfManager.Instance.TeachSubjects.Values) {
            ShowLeftItem(index, conf, ref height);
            ++index;
        }
        // This runs after all subject rows exist, so OnSubjectClick can set their highlight
        // colours and fill the right list with the totals.
        TotalButton.onClick.Invoke();
    }
    //------刷新右侧数据
    private void ShowRightData(int subject, ref int index, ref float height) {
        // Row 0 is always the summary row (conf null), followed by one row per configured teacher
        // level, so a level's row index is its position in TeacherLevels plus one.
        ShowRightItem(index, subject, null, ref height);
        ++index;
        foreach (var conf in ConfManager.Instance.TeacherLevels.Values) {
            ShowRightItem(index, subject, conf, ref height);
            ++index;
        }
    }
    private void ShowLeftItem(int index, TeachSubject conf, ref float height) {
        var transform = LeftList.GetChild(index, "Prefab/TdetailItem1");
        var button = transform.GetComponent<Button>();
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        // Old handlers are cleared first so that a row object handed out again by GetChild keeps
        // only one click handler, bound to this subject.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            OnSubjectClick(conf.id, transform);
        });
        transform.gameObject.SetActive(true);
        // The row heights are added up for the list loader to use.
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    private void ShowRightItem(int index, int subject, TeacherLevel conf, ref float height) {
        var transform = RightList.GetChild(index, "Prefab/TdetailItem2");
        var schoolInfo = StageManager.Instance.SchoolInfo;
        //------上下的文本用于显示基本数据，后面的为总和
        Text textTop = transform.GetChild(0).GetComponent<Text>();
        Text textBottom = transform.GetChild(1).GetComponent<Text>();
        //------上下的按钮
        Button buttonUp = transform.GetChild(2).GetComponent<Button>();
        Button buttonDown = transform.GetChild(3).GetComponent<Button>();
        //------上下按钮的上的文本，用于现实解雇费与升级费
        Text costText = transform.GetChild(4).GetComponent<Text>();
        // There are three row modes. A negative subject gives count-only rows across all subjects.
        // A null conf with a real subject gives that subject's summary with its growth points.
        // Otherwise the row is one level of one subject, with action buttons.
        if (subject < 0) {
            if(null == conf) {
                textTop.text = "总和";
                textBottom.text = schoolInfo.TeacherInfo.TotalCount.ToString();
            } else {
                textTop.text = conf.name;
                textBottom.text = schoolInfo.TeacherInfo.LevelCount(conf.level).ToString();
            }
            // The buttons stay in place but are disabled and their inner icons hidden, so the row
            // layout matches the action rows. Only the subject summary row hides them completely.
            buttonUp.enabled = false;
            buttonDown.enabled = false;
            buttonUp.transform.GetChild(0).gameObject.SetActive(false);
            buttonDown.transform.GetChild(0).gameObject.SetActive(false);
            buttonUp.gameObject.SetActive(true);
            buttonDown.gameObject.SetActive(true);
            costText.gameObject.SetActive(false);
        } else if (null == conf) {
            textTop.text = "总和";
            textBottom.text = schoolInfo.TeacherInfo.SubjectCount(subject).ToString();
            // Shows the subject's stored growth points, cast to int before formatting, so any
            // fraction is dropped from the text.
            costText.text = string.Format("共{0}成长点", CommonTool.ValueToCStr((int)schoolInfo.TeacherInfo.GetTeachGrow(subject)));
            buttonUp.enabled = false;
            buttonDown.enabled = false;
            buttonUp.transform.GetChild(0).gameObject.SetActive(false);
            buttonDown.transform.GetChild(0).gameObject.SetActive(false);
            buttonUp.gameObject.SetActive(false);
            buttonDown.gameObject.SetActive(false);
            costText.gameObject.SetActive(true);
        } else {
            int count = schoolInfo.TeacherInfo.SubjectLevelCount(subject, conf.level);
            textTop.text = conf.name;
            textBottom.text = count.ToString();
            // With no teachers at this level, both actions are switched off, since there is no one
            // to promote or fire.
            if (count > 0) {
                // A negative up_next marks the top level. Firing is still offered there, but
                // promotion is not.
                if (conf.up_next >= 0) {
                    buttonUp.enabled = true;
                    buttonUp.transform.GetChild(0).gameObject.SetActive(true);
                    buttonUp.onClick.RemoveAllListeners();
                    buttonUp.onClick.AddListener(() => {
                        OnUpClick(subject, conf);
                    });
                } else {
                    buttonUp.enabled = false;
                    buttonUp.transform.GetChild(0).gameObject.SetActive(false);
                }
                buttonDown.enabled = true;
                buttonDown.transform.GetChild(0).gameObject.SetActive(true);
                buttonDown.onClick.RemoveAllListeners();
                buttonDown.onClick.AddListener(() => {
                    OnFireClick(subject, conf);
                });
            } else {
                buttonUp.enabled = false;
                buttonDown.enabled = false;
                buttonUp.transform.GetChild(0).gameObject.SetActive(false);
                buttonDown.transform.GetChild(0).gameObject.SetActive(false);
            }
            buttonUp.gameObject.SetActive(true);
            buttonDown.gameObject.SetActive(true);
            costText.gameObject.SetActive(false);
        }
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    private void OnSubjectClick(int subject, Transform form) {
        foreach (Transform child in LeftList.transform) {
            // Inactive children are skipped, so only visible rows are recoloured. The clicked row,
            // or the total button if it sits in this list, gets ChoseColor and every other row
            // turns white.
            if (!child.gameObject.activeSelf) continue;
            if (child == form) {
                child.GetComponent<Image>().color = ChoseColor;
            } else {
                child.GetComponent<Image>().color = Color.white;
            }
        }
        // The lambda captures subject, so later loads of the right list rebuild the same view.
        RightList.LoadData((ref int index, ref float height) => {
            ShowRightData(subject, ref index, ref height);
        });
    }
    private void OnUpClick(int subject, TeacherLevel conf) {
        var teacherInfo = StageManager.Instance.SchoolInfo.TeacherInfo;
        var nextConf = ConfManager.Instance.TeacherLevels[conf.up_next];
        var subjectConf = ConfManager.Instance.TeachSubjects[subject];
        var promptConf = ConfManager.Instance.PromptInfos["TeacherUp"];
        this.PromptControl.SetTitle(promptConf.title);
        // The order of the arguments must match the placeholders in the TeacherUp prompt text:
        // age, level, subject, cost, current growth points, and the wage at the next level.
        this.PromptControl.SetContent(string.Format(promptConf.content, new object[]{
            teacherInfo.GetTeacherAgeY(conf.level, subject), conf.name, subjectConf.name,
            conf.cost, subjectConf.name, (int)teacherInfo.GetTeachGrow(subject), subjectConf.name, nextConf.wage
        }));
        // Left cancels, the middle button opens the budget panel on top of the prompt, and right
        // tries the promotion.
        this.PromptControl.SetButton(PromptButton.Left, promptConf.left, OnUpCancel);
        this.PromptControl.SetButton(PromptButton.Middle, promptConf.middle, OnBudgetClick);
        this.PromptControl.SetButton(PromptButton.Right, promptConf.right, () => {
            OnUpConfirm(subject, conf);
        });
        this.PromptControl.Show();
    }
    private void OnFireClick(int subject, TeacherLevel conf) {
        var schoolInfo = StageManager.Instance.SchoolInfo;
        var subjectConf = ConfManager.Instance.TeachSubjects[subject];
        int count = schoolInfo.TeacherInfo.SubjectCount(subject);
        // count is the subject's total over all levels, not this level's count. Firing is blocked
        // when this is the last teacher and the school is teaching a course in this subject. The
        // prompt then offers only the middle button, which closes it.
        if (1 == count && schoolInfo.Teach && schoolInfo.CourseInfo.HasCourse(subject)) {
            var promptConf = ConfManager.Instance.PromptInfos["TeacherLess1"];
            this.PromptControl.SetTitle(promptConf.title);
            this.PromptControl.SetContent(string.Format(promptConf.content, subjectConf.name));
            this.PromptControl.SetButton(PromptButton.Middle, promptConf.middle, OnFireCancel);
            this.PromptControl.Show();
        } else if (1 == count && 1 == subjectConf.must) {
            var promptConf = ConfManager.Instance.PromptInfos["TeacherLess2"];
            this.PromptControl.SetTitle(promptConf.title);
            this.PromptControl.SetContent(string.Format(promptConf.content, subjectConf.name, subjectConf.name));
            this.PromptControl.SetButton(PromptButton.Middle, promptConf.middle, OnFireCancel);
            this.PromptControl.Show();
        } else {
            var promptConf = ConfManager.Instance.PromptInfos["TeacherFire"];
            this.PromptControl.SetTitle(promptConf.title);
            // The fire prompt states the fee, and its middle button opens the teacher state panel
            // so staffing can be checked before confirming.
            this.PromptControl.SetContent(string.Format(promptConf.content, new object[]{
                schoolInfo.TeacherInfo.GetTeacherAgeO(conf.level, subject), conf.name, subjectConf.name, conf.fire_fee
            }));
            this.PromptControl.SetButton(PromptButton.Left, promptConf.left, OnFireCancel);
            this.PromptControl.SetButton(PromptButton.Middle, promptConf.middle, OnStateClick);
            this.PromptControl.SetButton(PromptButton.Right, promptConf.right, () => {
                OnFireConfirm(subject, conf);
            });
            this.PromptControl.Show();
        }
    }
    private void OnBudgetClick() {
        this.BudgetControl.Show(null);
    }
    private void OnStateClick() {
        this.TstateControl.Show(null);
    }
    private void OnUpCancel() {
        this.PromptControl.Hide();
    }
    private void OnUpConfirm(int subject, TeacherLevel conf) {
        var teacherInfo = StageManager.Instance.SchoolInfo.TeacherInfo;
        float grow = teacherInfo.GetTeachGrow(subject);
        // If there are not enough growth points, only a message is set and the prompt stays open.
        // For example, a cost of 50 against 30 points changes nothing.
        if (conf.cost > grow) {
            string keyPrompt = string.Format(ConfManager.Instance.PromptKeys["TeachGrowLess"], ConfManager.Instance.TeachSubjects[subject].name);
            this.PromptControl.SetPrompt(keyPrompt);
            return;
        }
        this.PromptControl.Hide();
        // The points are taken from the subject's pool before one teacher moves from conf.level to
        // up_next.
        teacherInfo.UpdTeachGrow(subject, -conf.cost);
        teacherInfo.UpgradeTeacher(conf.level, conf.up_next, subject);
        RightList.LoadData((ref int index, ref float height) => {
            ShowRightData(subject, ref index, ref height);
        });
    }
    private void OnFireCancel() {
        this.PromptControl.Hide();
    }
    private void OnFireConfirm(int subject, TeacherLevel conf) {
        var schoolInfo = StageManager.Instance.SchoolInfo;
        // DecreaseMoney both checks and takes the fee. If it returns false, the prompt stays open
        // with the shortage message and the teacher stays.
        if(!schoolInfo.DecreaseMoney(conf.fire_fee)) {
            this.PromptControl.SetPrompt(ConfManager.Instance.PromptKeys["MoneyLess"]);
            return;
        }
        this.PromptControl.Hide();
        // The fee is paid first, then the change in feeling is applied, then one teacher of this
        // level and subject is removed. Only the right list is reloaded, so the left highlight
        // stays.
        schoolInfo.ChgTeacherFeel(conf.fire_feel);
        schoolInfo.TeacherInfo.RemoveTeacher(conf.level, subject);
        RightList.LoadData((ref int index, ref float height) => {
            ShowRightData(subject, ref index, ref height);
        });
    }
    #endregion

    #region 类函数重写
    #endregion
}
