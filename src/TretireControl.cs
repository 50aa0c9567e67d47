using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;
using HeadMaster.Base;

//------教师退休情况
public class TretireControl : MonoBehaviour {
    #region 字段定义
    public Text PromptText;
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
        // RetireMonth comes from config. Retirement happens at the end of that month.
        int month = ConfManager.Instance.SchoolParams["RetireMonth"];

        // Once the current month is past the retirement month, this year's retirement is over, so
        // the text and the counts refer to next year. In the retirement month itself it still says this year.
        int later = month < StageManager.Instance.SchoolInfo.TimeManager.CurrentMonth ? 1 : 0;
        if(later > 0) {
            PromptText.text = "明年" + month + "月底教师退休情况如下";
        } else {
            PromptText.text = "今年" + month + "月底教师退休情况如下";
        }
        foreach (var conf in ConfManager.Instance.TeachSubjects.Values) {
            ShowItem(index, conf, later, ref height);
            ++index;
        }
    }
    private void ShowItem(int index, TeachSubject conf, int later, ref float height) {
        var schoolInfo = StageManager.Instance.SchoolInfo;
        var transform = ListControl.GetChild(index, "Prefab/TretireItem");
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        transform.GetChild(1).GetComponent<Text>().text = schoolInfo.TeacherInfo.SubjectCount(conf.id).ToString();
        // Column 2 is the number of teachers in this subject who will retire at the next
        // retirement point, counted with next year's ages once this year's is over.
        transform.GetChild(2).GetComponent<Text>().text = schoolInfo.TeacherInfo.RetireSCount(conf.id, later).ToString();
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    #endregion

    #region 类函数重写
    #endregion
}
