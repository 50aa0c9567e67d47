/*
 * Runs the read-only teacher help panel. The left list holds one row per subject, and the right
 * list shows each teacher level's capacity and promotion cost for the chosen subject. Show loads
 * the left list, and its loader clicks the first subject row, so a subject is selected as soon as
 * the panel opens. Clicking a subject highlights its row and reloads the right list; nothing here
 * changes game data.
 */
using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

//------帮助界面
public class ThelpControl : MonoBehaviour {
    #region 字段定义
    //------选中色
    public Color ChoseColor;
    //------左边列表
    public ListControl LeftList;
    //------右边列表
    public ListControl RightList;
    //------关闭事件
    private UnityEngine.Events.UnityAction _close_event;
    #endregion

    #region 组件事件
    void Awake() {
        _close_event = null;
    }
    #endregion

    #region 系统回调
    #endregion

    #region 公共方法
    public void Show(UnityEngine.Events.UnityAction close_event) {
        this.gameObject.SetActive(true);
        _close_event = close_event;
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
    private void ShowLeftData(ref int index, ref float height) {
        // Only the first row's button is kept, so it can be clicked after the loop. With no
        // subjects configured, nothing is selected and the right list stays as it was.
        Button firstButton = null;
        foreach (var conf in ConfManager.Instance.TeachSubjects.Values) {
            if (null == firstButton) {
                firstButton = ShowLeftItem(index, conf, ref height);
            } else {
                ShowLeftItem(index, conf, ref height);
            }
            ++index;
        }
        if (null != firstButton) {
            firstButton.onClick.Invoke();
        }
    }
    private void ShowRightData(int subject, ref int index, ref float height) {
        // Unlike the detail panel, there is no summary row; row index equals level position.
        foreach (var conf in ConfManager.Instance.TeacherLevels.Values) {
            ShowRightItem(index, subject, conf, ref height);
            ++index;
        }
    }
    private Button ShowLeftItem(int index, TeachSubject conf, ref float height) {
        var transform = LeftList.GetChild(index, "Prefab/ThelpItem1");
        var button = transform.GetComponent<Button>();
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        // Old handlers are cleared so the row fires a single OnSubjectClick, even if GetChild
        // hands out the same object again.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            OnSubjectClick(conf.id, transform);
        });
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
        return button;
    }
    private void ShowRightItem(int index, int subject, TeacherLevel conf, ref float height) {
        var transform = RightList.GetChild(index, "Prefab/ThelpItem2");
        var subjectConf = ConfManager.Instance.TeachSubjects[subject];
        var effectConf = conf.TeacherEffects[subject];
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        // Capacity is the subject's student ratio times the level's student count. For example, a
        // ratio of 2 and a count of 30 shows 60.
        transform.GetChild(1).GetComponent<Text>().text = (subjectConf.stu_ratio * conf.stu_count).ToString();
        // A negative up_next marks the top level, which shows the "cannot promote" text instead of
        // a cost.
        if (conf.up_next < 0) {
            transform.GetChild(2).GetComponent<Text>().text = "不能提升";
        } else {
            transform.GetChild(2).GetComponent<Text>().text = conf.cost.ToString();
        }
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    private void OnSubjectClick(int subject, Transform form) {
        foreach (Transform child in LeftList.transform) {
            if (!child.gameObject.activeSelf) continue;
            if (child == form) {
                child.GetComponent<Image>().color = ChoseColor;
            } else {
                child.GetComponent<Image>().color = Color.white;
            }
        }
        // Each subject click rebuilds the whole right list for that subject.
        RightList.LoadData((ref int index, ref float height) => {
            ShowRightData(subject, ref index, ref height);
        });
    }
    #endregion

    #region 类函数重写
    #endregion
}
