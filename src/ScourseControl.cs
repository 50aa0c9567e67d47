/*
 * Lists, for each grade, the subjects taught with their lesson count and the resulting student
 * pressure. Show builds up to three grade tabs from the top grade down and clicks the first
 * visible one. When no tab is visible, it shows the message and prompt panels instead of the list.
 * A tab click highlights that tab and reloads the list through ListControl.LoadData. The LoadData
 * callback adds a row for each subject that has lessons and toggles the prompt when nothing was
 * drawn.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Data;
using HeadMaster.Conf;

public class ScourseControl : MonoBehaviour
{
    public Color ChoseColor;
    /// <summary>
    /// Prompt shown when there is nothing to list: either no grade has data, or the chosen grade
    /// has no lessons.
    /// </summary>
    public GameObject PromptPanel;
    public GameObject MsgPanel;
    public GameObject UpPanel;
    public ListControl ListControl;

    private UnityAction _close_event;

    private void Awake()
    {
        _close_event = null;
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);

        _close_event = close_event;

        MsgPanel.SetActive(false);
        UpPanel.SetActive(true);
        ShowUpData();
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

    private void ShowUpData()
    {
        Transform first_button = null;
        Transform trans = UpPanel.transform.GetChild(0);
        for (int i = 0; i < trans.childCount; i++)
        {
            var form = trans.GetChild(i);
            if (SetUpItem(i, form))
            {
                if (first_button == null)
                {
                    first_button = form;
                }
            }
        }

        // No grade has data, so the list is hidden and both panels are shown instead.
        if (first_button == null)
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
            // Clicking the first visible tab fills the list for that grade.
            first_button.GetComponent<Button>().onClick.Invoke();
        }
    }

    private void ShowData(int grade, ref int index, ref float height)
    {
        foreach (var conf in ConfManager.Instance.TeachSubjects.Values)
        {
            int count = StageManager.Instance.SchoolInfo.CourseInfo.GetCourse(grade, conf.id);
            // Subjects with zero lessons for this grade get no row, so index advances only for
            // drawn rows.
            if (count > 0)
            {
                ShowItem(index, conf, count, ref height);
                index++;
            }
        }

        // Each drawn row adds its height, so a zero height after the loop means nothing was drawn
        // for this grade and the prompt is shown over the empty list.
        if (height == 0)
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
        var form_button = form.GetComponent<Button>();
        var form_text = form.GetChild(0).GetComponent<Text>();
        form_button.onClick.RemoveAllListeners();

        // Tab 0 is grade 3, tab 1 is grade 2 and tab 2 is grade 1; any extra tab is hidden and can
        // never be selected.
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

        var info = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, false);
        if (info == null)
        {
            form.gameObject.SetActive(false);
            return false;
        }

        form_text.text = ConfManager.Instance.StudentGrades[grade].name;
        form_button.onClick.AddListener(() => OnButtonClick(grade, form));
        form.gameObject.SetActive(true);

        return true;
    }

    private void ShowItem(int index, TeachSubject conf, int count, ref float height)
    {
        // The columns are subject name, lesson count and total pressure.
        var form = ListControl.GetChild(index, "Prefab/ScourseItem");
        form.GetChild(0).GetComponent<Text>().text = conf.name;
        form.GetChild(1).GetComponent<Text>().text = count.ToString();
        // Total pressure is count × the StudentPress effect, e.g. 4 lessons at effect 2 show 8.
        form.GetChild(2).GetComponent<Text>().text = (count * conf.GetEffect((int)EffectType.StudentPress)).ToString();
        form.gameObject.SetActive(true);
        height += form.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void OnButtonClick(int grade, Transform form)
    {
        foreach (Transform trans in UpPanel.transform.GetChild(0))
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
        // The callback receives the list's running row index and height by reference and fills the
        // rows for the chosen grade.
        ListControl.LoadData((ref int index, ref float height) => ShowData(grade, ref index, ref height));
    }
}
