/*
 * Shows student counts by grade and level. The left list has one row for each grade that has
 * students, plus a new-student row, and the right list breaks the chosen grade down by level.
 * Grade -1 stands for the whole school and is bound to TotalButton once, in Awake. Show reloads
 * the left list, and that callback ends by clicking TotalButton, so the right list opens on
 * school-wide totals. Each left row and TotalButton call OnGradeClick, which highlights the chosen
 * row and reloads the right list.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Data;
using HeadMaster.Conf;

public class SdetailControl : MonoBehaviour
{
    public Color ChoseColor;
    public Button TotalButton;
    public ListControl LeftList;
    public ListControl RightList;

    private UnityAction _close_event;

    private void Awake()
    {
        _close_event = null;

        // Bound once here rather than on every Show; grade -1 makes ShowRightItem read school-wide
        // counts.
        TotalButton.onClick.AddListener(() => OnGradeClick(-1, TotalButton.transform));
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);

        _close_event = close_event;

        LeftList.LoadData((ref int index, ref float height) => ShowLeftData(ref index, ref height));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();

        if (_close_event != null)
        {
            _close_event();
        }
    }

    private void ShowLeftData(ref int index, ref float height)
    {
        var studentInfo = StageManager.Instance.SchoolInfo.StudentInfo;
        var conf = ConfManager.Instance.StudentGrade2s;
        // Walks StudentGrade2s from last to first and adds a row only for grades that have data.
        for (int i = conf.Count - 1; i >= 0; i--)
        {
            if (studentInfo.GetGradeInfo(conf[i].grade, false) != null)
            {
                ShowLeftItem(index, conf[i].grade, ref height);
                index++;
            }
        }
        // Grade 0 is the new-student group; its row comes last and shows a fixed label instead of
        // a configured grade name.
        if (studentInfo.GetGradeInfo(0, false) != null)
        {
            ShowLeftItem(index, 0, ref height);
            index++;
        }

        // Selects the school-wide view each time the left list loads, which fills the right list.
        TotalButton.onClick.Invoke();
    }

    private void ShowRightData(int grade, ref int index, ref float height)
    {
        // The first right row passes a null level and shows the sum; one row per configured level
        // follows it.
        ShowRightItem(index, grade, null, ref height);
        index++;

        foreach (var conf in ConfManager.Instance.StudentLevels.Values)
        {
            ShowRightItem(index, grade, conf, ref height);
            index++;
        }
    }

    private void ShowLeftItem(int index, int grade, ref float height)
    {
        var form = LeftList.GetChild(index, "Prefab/SdetailItem1");
        var form_button = form.GetComponent<Button>();

        if (grade == 0)
        {
            form.GetChild(0).GetComponent<Text>().text = "新生";
        }
        else
        {
            form.GetChild(0).GetComponent<Text>().text = ConfManager.Instance.StudentGrades[grade].name;
        }

        // Clears any listener already on the row before binding this row's grade, so one click
        // selects one grade.
        form_button.onClick.RemoveAllListeners();
        form_button.onClick.AddListener(() => OnGradeClick(grade, form));
        form.gameObject.SetActive(true);
        height += form.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void ShowRightItem(int index, int grade, StudentLevel conf, ref float height)
    {
        var form = RightList.GetChild(index, "Prefab/SdetailItem2");

        // A negative grade reads school-wide counts with the false flag; any other grade reads
        // that grade's counts with the true flag.
        if (grade < 0)
        {
            if (conf == null)
            {
                form.GetChild(0).GetComponent<Text>().text = "总和";
                form.GetChild(1).GetComponent<Text>().text = StageManager.Instance.SchoolInfo.StudentInfo.TotalCount1.ToString();
            }
            else
            {
                form.GetChild(0).GetComponent<Text>().text = conf.name;
                form.GetChild(1).GetComponent<Text>().text = StageManager.Instance.SchoolInfo.StudentInfo.LevelCount(conf.level, false).ToString();
            }
        }
        else
        {
            if (conf == null)
            {
                form.GetChild(0).GetComponent<Text>().text = "总和";
                form.GetChild(1).GetComponent<Text>().text = StageManager.Instance.SchoolInfo.StudentInfo.GradeCount(grade, true).ToString();
            }
            else
            {
                form.GetChild(0).GetComponent<Text>().text = conf.name;
                form.GetChild(1).GetComponent<Text>().text = StageManager.Instance.SchoolInfo.StudentInfo.GradeLevelCount(grade, conf.level, true).ToString();
            }
        }

        form.gameObject.SetActive(true);
        height += form.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void OnGradeClick(int grade, Transform form)
    {
        // Inactive children of the left list are skipped; the clicked row gets ChoseColor and the
        // others turn white.
        foreach (Transform trans in LeftList.transform)
        {
            if (!trans.gameObject.activeSelf)
            {
                continue;
            }

            if (trans == form)
            {
                trans.GetComponent<Image>().color = ChoseColor;
            }
            else
            {
                trans.GetComponent<Image>().color = Color.white;
            }
        }
        // Reloads the right list for the chosen grade, where -1 gives the school-wide sum and
        // level counts.
        RightList.LoadData((ref int index, ref float height) => ShowRightData(grade, ref index, ref height));
    }
}
