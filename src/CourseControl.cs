/*
 * Lets the player spread a fixed budget of lessons over the subjects of one grade while it tracks
 * the lessons left and the resulting pressure. Show records the grade and loads rows through
 * CleanData, which starts every subject at its less_count; OnReferClick reloads through ReferData,
 * which starts from the counts saved in CourseInfo. Both routes go through ShowData, which resets
 * the budget from SchoolParams TotalCourse, while SetItem subtracts each row's starting count and
 * adds its pressure. The increase and decrease buttons move single lessons between the budget and
 * _course_dict, and OnConfirmClick saves the dictionary only when no lessons are left.
 */
using System.Collections.Generic;
using HeadMaster.Conf;
using UnityEngine;
using UnityEngine.UI;

public class CourseControl : MonoBehaviour
{
    public Text TitleText;
    public Text OverplusText;
    public Text PressureText;
    public Text PromptText;
    public ListControl ListControl;

    private int _grade;//年级
    private int _overplus;//剩余总课程数
    private float _pressure;//学习压力
    private UnityEngine.Events.UnityAction _close_event;
    /// <summary>
    /// Maps subject id to the assigned lesson count for the rows currently shown; OnConfirmClick
    /// passes this dictionary to SetCourse.
    /// </summary>
    private Dictionary<int, int> _course_dict;

    #region MonoBehavior
    void Awake()
    {
        _grade = 0;
        _overplus = 0;
        _pressure = 0;
        _close_event = null;
        _course_dict = new Dictionary<int, int>();
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show(int grade, UnityEngine.Events.UnityAction close_event)
    {
        this.gameObject.SetActive(true);
        this._grade = grade;
        this._close_event = close_event;
        // The grade must be a key of StudentGrades, because its name begins the title.
        this.TitleText.text = ConfManager.Instance.StudentGrades[grade].name + "课程安排";
        this.ListControl.LoadData(CleanData);
    }

    /// <summary>
    /// 隐藏界面
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 确认按钮
    /// </summary>
    public void OnConfirmClick()
    {
        // Any unassigned lesson blocks confirmation, and the panel stays open with a tip.
        if (_overplus > 0)
        {
            this.ShowTip("还有剩余课程没有分配！");
            return;
        }
        this.Hide();
        // The grade's schedule is saved before the close callback runs.
        StageManager.Instance.SchoolInfo.CourseInfo.SetCourse(_grade, _course_dict);
        if (null != this._close_event)
        {
            this._close_event.Invoke();
        }
    }

    /// <summary>
    /// 参考按钮
    /// </summary>
    public void OnReferClick()
    {
        // Reference data exists only when CourseInfo already holds a saved schedule for this
        // grade.
        if (!StageManager.Instance.SchoolInfo.CourseInfo.HasExist(_grade))
        {
            this.ShowTip("没有可以参考的对象！");
            return;
        }
        this.ListControl.LoadData(ReferData);
    }
    #endregion

    #region 私有方法
    protected void OnIncreaseClick(int subject, Text text)
    {
        // Adding is refused once the budget reaches zero, so the buttons alone cannot overspend
        // it.
        if (_overplus == 0)
        {
            this.ShowTip("没有剩余课程了！");
            return;
        }
        // Each added lesson adds the subject's StudentPress effect to the pressure. Removing a
        // lesson subtracts the same amount, so the totals stay symmetric.
        float pressure = ConfManager.Instance.TeachSubjects[subject].GetEffect((int)EffectType.StudentPress);
        this.ChangeOverplus(-1);
        this.ChangePressure(pressure);
        this._course_dict[subject] += 1;
        text.text = this._course_dict[subject].ToString();
    }

    protected void OnDecreaseClick(int subject, Text text)
    {
        // A subject cannot drop below its less_count: with less_count 2 a click at count 2 is
        // refused, while a click at count 3 lowers it to 2.
        if (ConfManager.Instance.TeachSubjects[subject].less_count >= this._course_dict[subject])
        {
            this.ShowTip("不能低于默认最少课程数！");
            return;
        }
        float pressure = ConfManager.Instance.TeachSubjects[subject].GetEffect((int)EffectType.StudentPress);
        this.ChangeOverplus(1);
        this.ChangePressure(-pressure);
        this._course_dict[subject] -= 1;
        text.text = this._course_dict[subject].ToString();
    }

    /// <summary>
    /// 修改剩余课程数
    /// </summary>
    protected void ChangeOverplus(int count)
    {
        _overplus += count;
        this.OverplusText.text = _overplus.ToString();
    }

    /// <summary>
    /// 修改压力
    /// </summary>
    protected void ChangePressure(float value)
    {
        _pressure += value;
        // The label truncates, so a pressure of 7.8 shows 7 while the float keeps the fraction for
        // later steps.
        PressureText.text = ((int)_pressure).ToString();
    }


    /// <summary>
    /// 清空数据
    /// </summary>
    protected void ResetData()
    {
        // The budget starts at the configured total, and SetItem then subtracts each listed
        // subject's starting count from it.
        this._overplus = ConfManager.Instance.SchoolParams["TotalCourse"];
        this._pressure = 0;
        this._course_dict.Clear();
    }

    protected void ShowData(bool use_saved,ref int index, ref float height)
    {
        this.ResetData();
        //显示列表
        foreach (TeachSubject subject in ConfManager.Instance.TeachSubjects.Values)
        {
            // A subject is listed when must is nonzero or TeacherInfo counts at least one teacher
            // for it; any other subject gets no row and no entry in _course_dict.
            if (0 != subject.must || StageManager.Instance.SchoolInfo.TeacherInfo.SubjectCount(subject.id) > 0)
            {
                this.SetItem(index, subject, use_saved, ref height);
                index += 1;
            }
        }
        // The labels are written once after all rows, because SetItem changes the fields directly
        // instead of going through ChangeOverplus and ChangePressure.
        this.OverplusText.text = this._overplus.ToString();
        this.PressureText.text = ((int)this._pressure).ToString();
    }
      
    /// <summary>
    /// 设置项
    /// </summary>
    protected void SetItem(int index, TeachSubject conf, bool use_saved, ref float height)
    {
        //显示物品名称
        Transform item = this.ListControl.GetChild(index, "Prefab/CourseItem");
        Text name_text = item.GetChild(0).GetComponent<Text>();
        Text count_text = item.GetChild(1).GetComponent<Text>();
        Button add_button = item.GetChild(2).GetComponent<Button>();
        Button red_button = item.GetChild(3).GetComponent<Button>();

        name_text.text = conf.name;

        //原来的课程数量
        int count = 0;
        if (use_saved)
        {
            // With use_saved the row starts from the stored count for this grade and subject;
            // otherwise it starts from less_count.
            count = StageManager.Instance.SchoolInfo.CourseInfo.GetCourse(_grade, conf.id);
        }
        else
        {
            count = conf.less_count;
        }
        
        // Example: with a total of 20 and two rows starting at 4 and 3 lessons, _overplus ends at
        // 13, and pressure is 4 times the first subject's StudentPress effect plus 3 times the
        // second's.
        this._overplus -= count;
        this._course_dict[conf.id] = count;
        this._pressure += count * conf.GetEffect((int)EffectType.StudentPress);

        count_text.text = count.ToString();
        // Rows are reused, so old listeners are cleared before the new ones capture this row's
        // count_text.
        add_button.onClick.RemoveAllListeners();
        red_button.onClick.RemoveAllListeners();
        add_button.onClick.AddListener(() =>
        {
            this.OnIncreaseClick(conf.id, count_text);
        });
        red_button.onClick.AddListener(() =>
        {
            this.OnDecreaseClick(conf.id, count_text);
        });

        item.gameObject.SetActive(true);
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    protected void ShowTip(string text)
    {
        this.PromptText.text = text;
        this.PromptText.gameObject.SetActive(true);
    }

    /// <summary>
    /// 按默认最少课程显示
    /// </summary>
    private void CleanData(ref int index, ref float height)
    {
        this.ShowData(false, ref index, ref height);
    }

    /// <summary>
    /// 按已有课程显示
    /// </summary>
    private void ReferData(ref int index, ref float height)
    {
        this.ShowData(true, ref index, ref height);
    }
    #endregion
}
