/*
 * Lists every school activity in the config table with its date and its current state. Show opens
 * the panel, keeps the close callback and has ListControl fill one row per activity through
 * ShowData. OnCloseClick hides the panel and then calls that callback.
 */
using UnityEngine;
using UnityEngine.UI;

using HeadMaster.Conf;
using HeadMaster.Data;

//------学校活动
public class ActiveControl : MonoBehaviour {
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
    /// <summary>
    /// ListControl passes index and height in by ref, and each activity moves them on by one row
    /// and by that row's height.
    /// </summary>
    private void ShowData(ref int index, ref float height) {
        foreach (var conf in ConfManager.Instance.SchoolActives.Values) {
            ShowItem(index, conf, ref height);
            ++index;
        }
    }
    private void ShowItem(int index, SchoolActive conf, ref float height) {
        // GetActive gives the days left while an activity runs, Hold once it is signed up for,
        // and a negative value otherwise (never set, not held or over).
        int active = StageManager.Instance.SchoolInfo.ActivityInfo.GetActive(conf.id);
        var transform = ListControl.GetChild(index, "Prefab/ActiveItem");
        transform.GetChild(0).GetComponent<Text>().text = conf.name;
        transform.GetChild(1).GetComponent<Text>().text = string.Format("{0}月{1}日", conf.hold_month, conf.hold_day);
        // A positive count of days left is checked first, so 5 shows 剩余5天. Otherwise the row shows
        // 已报名 when the value equals Hold, and 未参加 for any other value.
        if (active > 0) {
            transform.GetChild(2).GetComponent<Text>().text = string.Format("剩余{0}天", active);
        } else if (active == (int)ActivityHold.Hold) {
            transform.GetChild(2).GetComponent<Text>().text = "已报名";
        } else {
            transform.GetChild(2).GetComponent<Text>().text = "未参加";
        }
        transform.gameObject.SetActive(true);
        height += transform.GetComponent<RectTransform>().sizeDelta.y;
    }
    #endregion
}
