/*
 * Runs the teacher state panel, with one list row per subject. Each row shows the teacher count,
 * the teaching amount, the course demand, and a four-way verdict on staffing. Show loads the list
 * once; nothing here changes game data.
 */
using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

//------教师状态
public class TstateControl : MonoBehaviour {
    #region 字段定义
    public ListControl ListControl;    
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
        ListControl.LoadData(ShowData);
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
    private void ShowData(ref int index, ref float height) {
        foreach (var conf in ConfManager.Instance.TeachSubjects.Values) {
            ShowItem(index, conf, ref height);
            ++index;
        }
    }
    private void ShowItem(int index, TeachSubject conf, ref float height) {
        var schoolInfo = StageManager.Instance.SchoolInfo;
        // teach is the teachers' supply for this subject and expect is the course demand; both
        // come from school data, and the verdict compares them.
        int teach = schoolInfo.TeacherInfo.SubjectTeachCount(conf.id);
        int expect = schoolInfo.CourseInfo.CourseExpect(conf.id);
        var transform = ListControl.GetChild(index, "Prefab/TstateItem");
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        transform.GetChild(1).GetComponent<Text>().text = schoolInfo.TeacherInfo.SubjectCount(conf.id).ToString();
        transform.GetChild(2).GetComponent<Text>().text = teach.ToString();
        // A negative demand means demand is not available, and both columns show "unknown".
        if (expect < 0) {
            transform.GetChild(3).GetComponent<Text>().text = "未知";
            transform.GetChild(4).GetComponent<Text>().text = "未知";
        } else {
            transform.GetChild(3).GetComponent<Text>().text = expect.ToString();
            if (teach >= expect) {
                // The surplus is turned into whole teachers with integer division by the student
                // ratio and the TeachACount parameter. For example, teach 130, expect 100, ratio 2
                // and TeachACount 5 give 30/2/5 = 3. Above TeacherDifLimit this shows "surplus";
                // otherwise "enough".
                int dif = (teach - expect) /conf.stu_ratio / ConfManager.Instance.SchoolParams["TeachACount"];
                if (dif > ConfManager.Instance.SchoolParams["TeacherDifLimit"]) {
                    transform.GetChild(4).GetComponent<Text>().text = "过剩";
                } else {
                    transform.GetChild(4).GetComponent<Text>().text = "足够";
                }
            } else {
                // The same conversion is applied to the shortfall. Because of truncation, a small
                // gap gives 0 and shows "not enough" rather than "too few".
                int dif = (expect - teach) / conf.stu_ratio / ConfManager.Instance.SchoolParams["TeachACount"];
                if (dif > ConfManager.Instance.SchoolParams["TeacherDifLimit"]) {
                    transform.GetChild(4).GetComponent<Text>().text = "太少";
                } else {
                    transform.GetChild(4).GetComponent<Text>().text = "不够";
                }
            }
        }
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    #endregion

    #region 类函数重写
    #endregion
}
