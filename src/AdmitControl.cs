using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;

//------高考录取
public class AdmitControl : MonoBehaviour {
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
        // HighTestResultHandler finishes its event from this callback.
        if (null != _close_event) {
            _close_event();
        }
    }
    #endregion

    #region 私有方法
    private void ShowData(ref int index, ref float height) {
        foreach (var conf in ConfManager.Instance.StudentAdmits) {
            ShowItem(index, conf, ref height);
            ++index;
        }
    }
    private void ShowItem(int index, StudentAdmit conf, ref float height) {
        // The graduating grade is read with include_over true, since it is hidden once its exam is
        // over. Every admit level has an AdmitDict entry, set to 0 before the exam counts.
        var grade_info = StageManager.Instance.SchoolInfo.StudentInfo.GetGradeInfo(3, true);
        var transform = ListControl.GetChild(index, "Prefab/AdmitItem");
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        transform.GetChild(1).GetComponent<Text>().text = grade_info.HTestData.AdmitDict[conf.level].ToString();
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    #endregion
}
