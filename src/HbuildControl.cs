/*
 * Runs the screen for building hardware and expanding the school area. Show stores the close
 * callback, writes the free area (total area minus used area) and fills the list with one row per
 * hardware kind. A row's button, or the expand button, sets up the same prompt panel: its dropdown
 * options, its labels, its cost and its confirm listener are all replaced each time. The confirm
 * handlers read their inputs back from the UI texts (dropdown caption, RestAreaText, CostText), so
 * these texts have to stay in step with the data.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using HeadMaster.Conf;

public class HbuildControl : MonoBehaviour {
    public ListControl ListControl;
    public BudgetControl BudgetControl;
    public Text RestAreaText;

    /// <summary>
    /// Callback passed to Show; it runs only from OnCloseClick, not from Hide.
    /// </summary>
    private UnityAction _close_event;

    public GameObject PromptPanel;
    public Dropdown LevelDrop;
    public Text TitleText;
    public Text CostText;
    public Text AreaText;
    public Text AreaName;
    public Text LevelName;
    public Text CostName;
    public Text PromptText;
    public Button ConfirmButton;
    public Button CancelButton;

    private void Awake() {
        _close_event = null;
    }

    public void Show(UnityAction close_event) {
        HeadMaster.Data.SchoolInfo info = StageManager.Instance.SchoolInfo;

        gameObject.SetActive(true);

        _close_event = close_event;

        RestAreaText.text = (info.Area - info.HardwareInfo.GetUseArea()).ToString();

        ListControl.LoadData(OnNormalData);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnCloseClick() {
        Hide();

        if (null != _close_event) {
            _close_event();
        }
    }

    public void OnExpandClick() {
        ShowExpandData();
    }

    /// <summary>
    /// Index and height are passed by reference so that the list builder gets the final row count
    /// and the summed height; rows follow the enumeration order of HardwareKinds.
    /// </summary>
    private void ShowData(ref int index, ref float height) {
        foreach (HardwareKind conf in ConfManager.Instance.HardwareKinds.Values) {
            ShowItem(index, conf, ref height);
            index++;
        }
    }

    /// <summary>
    /// Rows come from ListControl.GetChild by index, so old listeners are removed before adding a
    /// new one; otherwise clicks on a reused row would fire several builds.
    /// </summary>
    private void ShowItem(int index, HardwareKind conf, ref float height) {
        HeadMaster.Data.SchoolInfo info = StageManager.Instance.SchoolInfo;
        int cur_count = info.HardwareInfo.GetHardwareCount(conf.kind, true);

        Transform child = ListControl.GetChild(index, "Prefab/HbuildItem");
        Text name = child.GetChild(0).GetComponent<Text>();
        Text count = child.GetChild(1).GetComponent<Text>();
        Text capacity = child.GetChild(2).GetComponent<Text>();
        Button button = child.GetChild(3).GetComponent<Button>();

        name.text = conf.name;
        count.text = cur_count.ToString();
        // A negative capacity is shown as a fixed label instead of a number; otherwise the total
        // is capacity times the count, for example 40 × 3 = 120.
        if (conf.capacity < 0) {
            capacity.text = "不限";
        } else {
            capacity.text = (conf.capacity * cur_count).ToString();
        }

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { OnBuildClick(conf.kind); });

        child.gameObject.SetActive(true);

        height += child.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void OnBuildClick(int kind) {
        ShowBuildData(kind);
    }

    public void OnBudgetClick() {
        BudgetControl.Show(null);
    }

    private void ShowBuildData(int kind) {
        bool flag = false;
        HardwareKind conf = ConfManager.Instance.HardwareKinds[kind];

        TitleText.text = "建造" + conf.name;
        AreaText.text = conf.area.ToString();

        AreaName.text = "使用面积:";
        LevelName.text = "建造等级:";
        CostName.text = "建造花费:";

        LevelDrop.options.Clear();
        LevelDrop.onValueChanged.RemoveAllListeners();
        // The handler finds the level by comparing the caption with level names, so if two levels
        // share a name, the first one wins.
        LevelDrop.onValueChanged.AddListener((int value) => {
            foreach (HardwareLevel obj in conf.HardwareLevels.Values) {
                if (LevelDrop.captionText.text == obj.name) {
                    CostText.text = obj.build_cost.ToString();
                    break;
                }
            }
        });

        Dropdown.OptionData data;
        foreach (HardwareLevel obj in conf.HardwareLevels.Values) {
            data = new Dropdown.OptionData();
            data.text = obj.name;
            LevelDrop.options.Add(data);

            // Only the first level fills in the caption and the cost directly, so the panel is
            // correct even if no value-change event fires.
            if (!flag) {
                flag = true;

                LevelDrop.value = 0;
                LevelDrop.captionText.text = data.text;
                CostText.text = obj.build_cost.ToString();
            }

        }

        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(OnCancelClick);
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(() => { OnBuildConfirm(conf); });
        ConfirmButton.transform.GetChild(0).GetComponent<Text>().text = "建造";

        PromptPanel.SetActive(true);
    }

    private void ShowExpandData() {
        bool flag = false;

        TitleText.text = "扩建校园";

        AreaName.text = "当前面积:";
        LevelName.text = "扩建面积:";
        CostName.text = "扩建花费:";

        AreaText.text = StageManager.Instance.SchoolInfo.Area.ToString();

        LevelDrop.options.Clear();
        LevelDrop.onValueChanged.RemoveAllListeners();
        // The caption is the area key itself, so it is parsed back to an int to look up its cost.
        LevelDrop.onValueChanged.AddListener((int value) => {
            int area = int.Parse(LevelDrop.captionText.text);
            foreach (var item in ConfManager.Instance.SchoolAreas) {
                if (area == item.Key) {
                    CostText.text = item.Value.ToString();
                    break;
                }
            }
        });

        Dropdown.OptionData data;
        foreach (var item in ConfManager.Instance.SchoolAreas) {
            data = new Dropdown.OptionData();
            data.text = item.Key.ToString();
            LevelDrop.options.Add(data);

            if (!flag) {
                flag = true;

                LevelDrop.value = 0;
                LevelDrop.captionText.text = data.text;
                CostText.text = item.Value.ToString();
            }

        }

        CancelButton.onClick.RemoveAllListeners();
        CancelButton.onClick.AddListener(OnCancelClick);
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(OnExpandConfirm);
        ConfirmButton.transform.GetChild(0).GetComponent<Text>().text = "扩建";

        PromptPanel.SetActive(true);
    }

    private void OnCancelClick() {
        PromptPanel.SetActive(false);
    }

    /// <summary>
    /// Checks run in this order: a level matching the caption, then enough free area, then payment.
    /// Money is taken only after the area check, so a refused build costs nothing. Example: free
    /// area 30 with a kind needing 50 is rejected before any charge.
    /// </summary>
    private void OnBuildConfirm(HardwareKind conf) {
        HardwareLevel level = null;
        foreach (HardwareLevel obj in conf.HardwareLevels.Values) {
            if (LevelDrop.captionText.text == obj.name) {
                level = obj;
                break;
            }
        }
        if (null == level) {
            ShowPrompt("数据错误！");
            return;
        }

        int rest_area = int.Parse(RestAreaText.text);
        if (rest_area < conf.area) {
            ShowPrompt("学校面积不够！");
            return;
        }

        HeadMaster.Data.SchoolInfo info = StageManager.Instance.SchoolInfo;
        // A false result from DecreaseMoney is taken to mean the money was not deducted, so the
        // build is skipped.
        if (!info.DecreaseMoney(level.build_cost)) {
            ShowPrompt("建造费用不足！");
            return;
        }
        info.HardwareInfo.BuildHardware(conf.kind, level.level);

        PromptPanel.SetActive(false);
        // The list is reloaded so the row counts and capacities include the new building, and then
        // the free area is recomputed.
        ListControl.LoadData(OnRefreshData);
        RestAreaText.text = (info.Area - info.HardwareInfo.GetUseArea()).ToString();
    }

    /// <summary>
    /// Cost and area are parsed from the prompt texts written by ShowExpandData, so that panel must
    /// have been set up first.
    /// </summary>
    private void OnExpandConfirm() {
        HeadMaster.Data.SchoolInfo info = StageManager.Instance.SchoolInfo;
        int cost = int.Parse(CostText.text);
        int area = int.Parse(LevelDrop.captionText.text);

        if (!info.DecreaseMoney(cost)) {
            ShowPrompt("扩建费用不足！");
            return;
        }
        info.IncreaseArea(area);

        PromptPanel.SetActive(false);
        // Only the free-area text is refreshed; hardware counts do not change on an expansion, so
        // the list is not reloaded.
        RestAreaText.text = (info.Area - info.HardwareInfo.GetUseArea()).ToString();
    }

    /// <summary>
    /// Shows the message in the open prompt panel; no code in this class hides PromptText again.
    /// </summary>
    private void ShowPrompt(string msg) {
        PromptText.text = msg;
        PromptText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Both list callbacks draw the same rows through ShowData, whether on first show or after a
    /// build.
    /// </summary>
    private void OnNormalData(ref int index, ref float height) {
        ShowData(ref index, ref height);
    }
    
    private void OnRefreshData(ref int index, ref float height) {
        ShowData(ref index, ref height);
    }
}
