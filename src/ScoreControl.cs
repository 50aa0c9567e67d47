/*
 * Shows score statistics for a grade as two lists: a ranking of scores on the left and counts per
 * score band on the right. In exam mode, Show fixes grade 3, shows the message panel with the
 * number of takers and reads HTestData. In normal mode it builds grade tabs and selects the first
 * visible tab by invoking its click. A tab click highlights that tab and reloads both lists
 * through ListControl.LoadData. The LoadData callbacks fill the rows and add up their heights, and
 * the click also sets the title from the test configuration.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Data;
using HeadMaster.Conf;

public class ScoreControl : MonoBehaviour
{
    /// <summary>
    /// Background colour of the selected tab; the other visible tabs turn white.
    /// </summary>
    public Color ChoseColor;
    public Text TitleText;
    public GameObject MsgPanel;
    public GameObject UpPanel;
    public ListControl LeftList;
    public ListControl RightList;

    private UnityAction _close_event;

    private void Awake()
    {
        _close_event = null;
    }

    public void Show(bool is_htest, UnityAction close_event)
    {
        gameObject.SetActive(true);

        _close_event = close_event;

        // Exam mode hides the tab strip, so only grade 3 exam data can be shown.
        if (is_htest)
        {
            MsgPanel.SetActive(true);
            UpPanel.SetActive(false);
            ShowHTestData();
        }
        else
        {
            MsgPanel.SetActive(false);
            UpPanel.SetActive(true);
            ShowUpData();
        }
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
        // The tabs are the children of UpPanel's first child; each one is set up, and the first
        // that stays visible is remembered.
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
        // Invoking the click runs OnButtonClick as if the player had chosen that tab, which fills
        // both lists and the title.
        first_button.GetComponent<Button>().onClick.Invoke();
    }

    private void ShowLeftData(int grade, bool is_htest, ref int index, ref float height)
    {
        var info = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, is_htest);

        if (is_htest)
        {
            // Each ScoreRank entry becomes one row, and index keeps running across rows, so the
            // left list numbers them 1, 2, 3 in rank order.
            foreach (var score in info.HTestData.ScoreRank)
            {
                ShowLeftItem(index, score, is_htest, ref height);
                index++;
            }
        }
        else
        {
            foreach (var score in info.ScoreData.ScoreRank)
            {
                ShowLeftItem(index, score, is_htest, ref height);
                index++;
            }
        }
    }

    private void ShowRightData(int grade, bool is_htest, ref int index, ref float height)
    {
        var info = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, is_htest);

        // Adds one row per configured score band, in configuration order, including bands with a
        // zero count.
        foreach (var conf in ConfManager.Instance.StudentScores)
        {
            ShowRightItem(index, conf, info, is_htest, ref height);
            index++;
        }
    }

    private bool SetUpItem(int index, Transform form)
    {
        int grade = -1;
        var form_button = form.GetComponent<Button>();
        var form_text = form.GetChild(0).GetComponent<Text>();
        form_button.onClick.RemoveAllListeners();

        // Tabs run from the top grade down: tab 0 is grade 3, tab 1 is grade 2 and tab 2 is grade
        // 1; any further tab is hidden.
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
        // A grade with no data hides its tab and returns false, so ShowUpData never selects it.
        if (info == null)
        {
            form.gameObject.SetActive(false);
            return false;
        }

        form_text.text = ConfManager.Instance.StudentGrades[grade].name;
        // Tabs always load normal scores; exam data is reached only through Show with is_htest
        // set.
        form_button.onClick.AddListener(() => OnButtonClick(grade, false, form));
        form.gameObject.SetActive(true);

        return true;
    }

    private void ShowLeftItem(int index, int score, bool is_htest, ref float height)
    {
        var form = LeftList.GetChild(index, "Prefab/ScoreItem1");
        // The first column shows the 1-based rank, e.g. index 0 shows 1.
        form.GetChild(0).GetComponent<Text>().text = (index + 1).ToString();
        form.GetChild(1).GetComponent<Text>().text = score.ToString();
        form.gameObject.SetActive(true);
        // Adds the row's height to the running total, which goes back to the caller through the
        // ref parameter.
        height += form.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void ShowRightItem(int index, StudentScore conf, GradeInfo info, bool is_htest, ref float height)
    {
        var form = RightList.GetChild(index, "Prefab/ScoreItem2");
        // The band label joins the lower and upper bounds with a dash, e.g. 60 and 69 give 60-69;
        // the count is the ScoreDict entry under the band's id.
        form.GetChild(0).GetComponent<Text>().text = conf.down + "-" + conf.up;
        if (is_htest)
        {
            form.GetChild(1).GetComponent<Text>().text = info.HTestData.ScoreDict[conf.id].ToString();
        }
        else
        {
            form.GetChild(1).GetComponent<Text>().text = info.ScoreData.ScoreDict[conf.id].ToString();
        }
        form.gameObject.SetActive(true);
        height += form.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void OnButtonClick(int grade, bool is_htest, Transform form)
    {
        foreach (Transform trans in UpPanel.transform.GetChild(0))
        {
            // Hidden tabs keep their colour and are skipped.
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
        LeftList.LoadData((ref int index, ref float height) => ShowLeftData(grade, is_htest, ref index, ref height));
        RightList.LoadData((ref int index, ref float height) => ShowRightData(grade, is_htest, ref index, ref height));

        // The title uses the grade's normal ScoreData id to look up the test name in StudentTests.
        int score_id = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, false).ScoreData.ID;
        TitleText.text = ConfManager.Instance.StudentTests[score_id].name;
    }

    private void ShowHTestData()
    {
        int grade = 3;
        var info = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(grade, true);
        // Shows the label followed by the grade's TotalCount, the number of exam takers.
        MsgPanel.transform.GetChild(0).GetComponent<Text>().text = "参加高考人数为:" + info.TotalCount;
        // In exam mode the title comes from the exam data rather than from StudentTests.
        TitleText.text = info.HTestData.GetName();

        LeftList.LoadData((ref int index, ref float height) => ShowLeftData(grade, true, ref index, ref height));
        RightList.LoadData((ref int index, ref float height) => ShowRightData(grade, true, ref index, ref height));
    }

}
