/*
 * Fills a teacher wage panel: Show activates it, keeps the close callback and has ListControl
 * build rows through ShowData, which writes a total row and then one row per configured teacher
 * level that has teachers. OnCloseClick hides the panel, then runs the callback if one is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using HeadMaster.Base;
using HeadMaster.Data;
using HeadMaster.Conf;

public class TwageControl : MonoBehaviour
{
    public ListControl ListControl;

    UnityAction _close_event;

    void Awake()
    {
        _close_event = null;
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        ListControl.LoadData(ShowData);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();
        if (_close_event != null)
            _close_event();
    }

    /// <summary>
    /// Index and height come in by ref from ListControl; each written row advances index by one and
    /// adds its own height, so both return updated.
    /// </summary>
    void ShowData(ref int index, ref float height)
    {
        int count;
        SchoolInfo schinfo = StageManager.Instance.SchoolInfo;
        ShowItem(index, "总计", schinfo.TeacherInfo.TotalCount, schinfo.TeacherInfo.TotalWage(), ref height);
        index++;

        foreach (TeacherLevel tl in ConfManager.Instance.TeacherLevels.Values)
        {
            count = schinfo.TeacherInfo.LevelCount(tl.level);
            if (count > 0)
            {
                // Row wage is count times the level's wage, so 3 teachers at 2000 show 6000.
                ShowItem(index, tl.name, count, count * tl.wage, ref height);
                index++;
            }
        }
    }

    void ShowItem(int index, string name, int count, int wage, ref float height)
    {
        Transform child = ListControl.GetChild(index, "Prefab/TwageItem");

        child.GetChild(0).GetComponent<Text>().text = name;
        child.GetChild(1).GetComponent<Text>().text = count.ToString();
        child.GetChild(2).GetComponent<Text>().text = CommonTool.ValueToCStr(wage);

        child.gameObject.SetActive(true);
        height += child.GetComponent<RectTransform>().sizeDelta.y;
    }
}
