/*
 * Popup listing every configured student level with two figures per row: the given charge scaled
 * by the current school level's charge ratio, and that level's choose fee. Show activates the
 * popup, stores the charge and close callback, and passes ShowData to ListControl.LoadData, which
 * fills the rows by index and sums their heights. OnCloseClick hides the popup, then runs the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class EhelpControl : MonoBehaviour
{
    public ListControl ListControl;

    private int _charge;
    private UnityEngine.Events.UnityAction _close_event;

    private void Awake()
    {
        _charge = 0;
        _close_event = null;
    }

    public void Show(int charge, UnityEngine.Events.UnityAction close_event)
    {
        gameObject.SetActive(true);
        _charge = charge;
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
        {
            _close_event();
        }
    }

    private void ShowData(ref int index, ref float height)
    {
        // Looked up once per fill using the school's current level; throws if that level has no
        // SchoolLevel entry.
        HeadMaster.Conf.SchoolLevel school_conf = HeadMaster.Conf.ConfManager.Instance.SchoolLevels[StageManager.Instance.SchoolInfo.Level];
        foreach (HeadMaster.Conf.StudentLevel conf in HeadMaster.Conf.ConfManager.Instance.StudentLevels.Values)
        {
            ShowItem(index, conf, school_conf, ref height);
            index++;
        }
    }

    private void ShowItem(int index, HeadMaster.Conf.StudentLevel conf, HeadMaster.Conf.SchoolLevel school_conf, ref float height)
    {
        Transform item = ListControl.GetChild(index, "Prefab/EhelpItem");
        Text name_text = item.GetChild(0).GetComponent<UnityEngine.UI.Text>();
        Text charge_text = item.GetChild(1).GetComponent<UnityEngine.UI.Text>();
        Text real_text = item.GetChild(2).GetComponent<UnityEngine.UI.Text>();

        name_text.text = conf.name;
        // Integer percentage that truncates: charge 50 at ratio 33 gives 50*33/100 = 16.
        charge_text.text = (_charge * school_conf.charge_ratios[conf.level] / 100).ToString();
        real_text.text = school_conf.choose_fees[conf.level].ToString();

        item.gameObject.SetActive(true);
        // Adds this row's height to the running total that the list uses for its content size.
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
