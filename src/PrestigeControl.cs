/*
 * Lists one row per PrestigeRadios entry with its name, the configured radio value, the school's
 * GetPrestige value for that kind and the configured max. Show stores the close callback and has
 * ListControl.LoadData fill rows through ShowData. ShowData threads the row index and total height
 * by ref. Closing hides the panel and invokes the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

public class PrestigeControl : MonoBehaviour
{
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

        ListControl.LoadData((ref int index, ref float height) => {
            ShowData(ref index, ref height);
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();

        if (null != _close_event)
        {
            _close_event.Invoke();
        }
    }

    private void ShowData(ref int index, ref float height)
    {
        int count;
        var info = StageManager.Instance.SchoolInfo;
        foreach (var item in ConfManager.Instance.PrestigeRadios)
        {
            count = info.GetPrestige(item.kind);
            ShowItem(index, item, count, ref height);
            index++;
        }
    }

    private void ShowItem(int index, PrestigeRadio conf, int count, ref float height)
    {
        // Row children 0 to 3 must be Text components in the order name, radio, current value,
        // max.
        var item = ListControl.GetChild(index, "Prefab/PrestigeItem");

        item.GetChild(0).GetComponent<Text>().text = conf.name;
        item.GetChild(1).GetComponent<Text>().text = conf.radio.ToString();
        item.GetChild(2).GetComponent<Text>().text = count.ToString();
        item.GetChild(3).GetComponent<Text>().text = conf.max.ToString();

        item.gameObject.SetActive(true);
        // The total grows by each row's RectTransform height.
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
