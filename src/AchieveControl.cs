/*
 * Lists every medal in the student medal table with how many the school has earned. Show opens the
 * panel, keeps the close callback and has ListControl fill one row per medal through ShowData.
 * OnCloseClick hides the panel and then calls that callback.
 */
using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;

//------学生荣誉
public class AchieveControl : MonoBehaviour {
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
        // The callback is stored after activation because the first activation runs Awake, which
        // would reset it to null.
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
        foreach (var conf in ConfManager.Instance.StudentMedals.Values) {
            ShowItem(index, conf, ref height);
            ++index;
        }
    }
    private void ShowItem(int index, StudentMedal conf, ref float height) {
        // A medal never earned counts 0 and is still listed.
        int count = StageManager.Instance.SchoolInfo.StudentInfo.MedalData.GetCount(conf.id);
        var transform = ListControl.GetChild(index, "Prefab/AchieveItem");
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        transform.GetChild(1).GetComponent<Text>().text = count.ToString();
        transform.gameObject.SetActive(true);
        // Each row adds its own height to the running total, so three rows 40 high return 120
        // through the ref.
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    #endregion
}
