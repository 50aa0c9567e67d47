/*
 * Leaderboard panel. Show requests the ranking through HttpService.AsyncGet, using a URL built
 * from GameConfig and a device-plus-save key. Callback decodes the JSON with MiniJson. When code
 * is 0 and rank_list is non-empty, it shows the player's rank and fills one ListControl row per
 * entry. A failed request, a non-zero code or any exception falls through to a "--" rank, with the
 * list hidden and the prompt shown.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using HeadMaster.Data;
using HeadMaster.Conf;

public class RankControl : MonoBehaviour
{
    public Text PromptText;
    public Text RankText;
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

        ServerRank();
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

    private void ServerRank()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(GameConfig.RankUrl);
        builder.Append("?plat_id=");
        builder.Append(GameConfig.PlatID);
        builder.Append("&game_id=");
        builder.Append(GameConfig.GameID);
        builder.Append("&user_key=");
        // user_key joins the device's unique identifier and DataManager.GetIdent() with a hyphen.
        builder.Append(SystemInfo.deviceUniqueIdentifier);
        builder.Append("-");
        builder.Append(GameControl.Instance.DataManager.GetIdent());
        // The reply is handled in Callback; until then the panel keeps its previous contents.
        HttpService.Instance.AsyncGet(builder.ToString(), Callback);
    }

    private void Callback(bool success, string data)
    {
        if (true == success)
        {
            try
            {
                var result = MiniJson.jsonDecode(data) as Hashtable;
                // A null result, a missing key or a non-numeric value throws, and the catch below
                // then leads to the failure display.
                if (int.Parse(result["code"].ToString()) == 0)
                {
                    var list = result["rank_list"] as ArrayList;
                    if (list.Count > 0)
                    {
                        int rank = int.Parse(result["rank"].ToString());

                        ListControl.gameObject.SetActive(true);
                        PromptText.gameObject.SetActive(false);
                        
                        RankText.text = string.Format(ConfManager.Instance.PromptKeys["RankShow"], rank);
                        ListControl.LoadData((ref int index, ref float height) =>
                        {
                            ShowData(list, ref index, ref height);
                        });
                    }
                    // Code 0 returns here even with an empty list, leaving RankText, the list and
                    // the prompt as they were.
                    return;
                }
            }
            catch (System.Exception e)
            {
                // The exception is only logged, and execution then reaches the failure display.
                Debug.LogError(e.Message);
            }
        }

        RankText.text = string.Format(ConfManager.Instance.PromptKeys["RankShow"], "--");
        ListControl.gameObject.SetActive(false);
        PromptText.gameObject.SetActive(true);
    }

    private void ShowData(ArrayList list, ref int index, ref float height)
    {
        foreach(var item in list)
        {
            ShowItem(index, item as Hashtable, ref height);
            index++;
        }
    }

    private void ShowItem(int index, Hashtable table, ref float height)
    {
        int year, month, day;

        // record1 is passed to GetSchoolLevel as a level, record2 is shown as the score, and time
        // is split by TimeManager.DecodeTime into year, month and day.
        int level = int.Parse(table["record1"].ToString());
        int score = int.Parse(table["record2"].ToString());
        StageManager.Instance.TimeManager.DecodeTime(int.Parse(table["time"].ToString()), out year, out month, out day);

        string levelName = ConfManager.Instance.GetSchoolLevel(level).name;
        var item = ListControl.GetChild(index, "Prefab/RankItem");

        // The shown position is index + 1, so the server's list order is taken as the ranking
        // order.
        item.GetChild(0).GetComponent<Text>().text = (index + 1).ToString();
        item.GetChild(1).GetComponent<Text>().text = table["name"].ToString();
        item.GetChild(2).GetComponent<Text>().text = levelName;
        item.GetChild(3).GetComponent<Text>().text = score.ToString();
        item.GetChild(4).GetComponent<Text>().text = string.Format("{0}-{1}-{2}", year, month, day);

        item.gameObject.SetActive(true);
        height += item.GetComponent<RectTransform>().sizeDelta.y;
    }
}
