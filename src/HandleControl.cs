/*
 * Drives the in-game menu bar of a Unity UI. It follows StageManager's state to turn the menu
 * button on or off, and it toggles a menu panel and five category panels, setting the stage to
 * Pause while the menu is open and to Work when it is closed. Detail screens are opened by first
 * recording and hiding every panel, then restoring that recorded visibility when the screen calls
 * back OnPanelClose. It also saves locally before sending scores to a server and showing the
 * returned rank, and it runs a sponsor flow that grants money through an ad callback or shows a
 * prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine.UI;
using UnityEngine.Events;

public class HandleControl : MonoBehaviour {
    public Button AddButton;
    public GameObject ShareObj;
    public GameObject MenuObj;
    public GameObject MenuPanel;

    public GameObject SchoolPanel;
    public GameObject TeacherPanel;
    public GameObject StudentPanel;
    public GameObject HardwarePanel;
    public GameObject SystemPanel;

    public TdetailControl TdetailControl;
    public TstateControl TstateControl;
    public TwageControl TwageControl;
    public TretireControl TretireControl;
    public ThelpControl ThelpControl;
    public SdetailControl SdetailControl;
    public SstateControl SstateControl;
    public ScourseControl ScourseControl;
    public HdetailControl HdetailControl;
    public HstateControl HstateControl;
    public HbuildControl HbuildControl;
    public HkeepControl HkeepControl;
    public HhelpControl HhelpControl;
    public StatusControl StatusControl;
    public PolicyControl PolicyControl;
    public CorporControl CorporControl;
    public BudgetControl BudgetControl;
    public SponsorControl SponsorControl;
    public AchieveControl AchieveControl;

    public SetupControl SetupControl;
    public RankControl RankControl;
    public VersionControl VersionControl;
    public ActiveControl ActiveControl;

    /// <summary>
    /// Visibility of the six panels as captured by the last HidePanel, replayed by ShowPanel; it is
    /// emptied on the Init state, after which a restore changes nothing.
    /// </summary>
    private Dictionary<GameObject, bool> _panel_record;

    private void Awake() {
        _panel_record = new Dictionary<GameObject, bool>();

        // Subscribing and then calling the handler once applies the current state at startup, so
        // the menu button is right before any state change occurs.
        StageManager.Instance.OnStateChange += OnStateChange;
        OnStateChange();

        ShareObj.SetActive(false);
    }

    private void Start() {
        HidePanel();
    }

    /// <summary>
    /// Guide, Popup and Special only lock the menu button; Init also closes every panel and clears
    /// the saved visibility; any other state unlocks the button.
    /// </summary>
    private void OnStateChange() {
        switch (StageManager.Instance.State) {
            case StageState.Guide:
            case StageState.Popup:
            case StageState.Special: {
                    MenuObj.transform.GetChild(0).gameObject.SetActive(false);
                    MenuObj.GetComponent<Button>().enabled = false;
                }
                break;
            case StageState.Init: {
                    _panel_record.Clear();
                    MenuPanel.SetActive(false);
                    SchoolPanel.SetActive(false);
                    TeacherPanel.SetActive(false);
                    StudentPanel.SetActive(false);
                    HardwarePanel.SetActive(false);
                    SystemPanel.SetActive(false);

                    MenuObj.transform.GetChild(0).gameObject.SetActive(false);
                    MenuObj.GetComponent<Button>().enabled = false;
                }
                break;
            default: {
                    MenuObj.transform.GetChild(0).gameObject.SetActive(true);
                    MenuObj.GetComponent<Button>().enabled = true;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the record before adding so that repeated calls do not hit duplicate keys; the record
    /// must be taken before the panels are hidden, or every saved value would be false.
    /// </summary>
    private void HidePanel() {
        _panel_record.Clear();
        _panel_record.Add(MenuPanel, MenuPanel.activeSelf);
        _panel_record.Add(SchoolPanel, SchoolPanel.activeSelf);
        _panel_record.Add(TeacherPanel, TeacherPanel.activeSelf);
        _panel_record.Add(StudentPanel, StudentPanel.activeSelf);
        _panel_record.Add(HardwarePanel, HardwarePanel.activeSelf);
        _panel_record.Add(SystemPanel, SystemPanel.activeSelf);

        MenuPanel.SetActive(false);
        SchoolPanel.SetActive(false);
        TeacherPanel.SetActive(false);
        StudentPanel.SetActive(false);
        HardwarePanel.SetActive(false);
        SystemPanel.SetActive(false);
    }

    private void ShowPanel() {
        foreach (var item in _panel_record) {
            item.Key.SetActive(item.Value);
        }
    }

    /// <summary>
    /// Toggles one panel while the five category panels close, so at most one category is open;
    /// MenuPanel is not in that group, so a category opens on top of the menu. Example: with the
    /// menu closed, clicking it leaves was_active false, so the menu opens and the state becomes
    /// Pause; clicking School next opens School and keeps Pause.
    /// </summary>
    private void SetPanel(GameObject panel) {

        bool was_active = panel.activeSelf;

        SchoolPanel.SetActive(false);
        TeacherPanel.SetActive(false);
        StudentPanel.SetActive(false);
        HardwarePanel.SetActive(false);
        SystemPanel.SetActive(false);

        if (was_active) {
            panel.SetActive(false);
        } else {
            panel.SetActive(true);
        }

        // The stage state depends only on the menu panel, not on the panel that was just toggled.
        if (MenuPanel.activeSelf) {
            StageManager.Instance.State = StageState.Pause;
        } else {
            StageManager.Instance.State = StageState.Work;
        }
    }

    /// <summary>
    /// The local save runs first, and the server request afterwards is asynchronous.
    /// </summary>
    public void OnSaveClick() {
        StageManager.Instance.SaveData(false);

        ServerSave();
    }

    public void OnMenuClick() {
        SetPanel(MenuPanel);
    }

    public void OnShareClick() {
    }

    public void OnSchoolClick() {
        SetPanel(SchoolPanel);
    }

    public void OnTeacherClick() {
        SetPanel(TeacherPanel);
    }

    public void OnStudentClick() {
        SetPanel(StudentPanel);
    }

    public void OnHardwareClick() {
        SetPanel(HardwarePanel);

    }

    public void OnSystemClick() {
        SetPanel(SystemPanel);
    }

    /// <summary>
    /// Each detail button below follows the same pattern: hide and record the panels, then show one
    /// control whose close callback restores them.
    /// </summary>
    public void OnDetailClick() {
        HidePanel();
        StatusControl.Show(OnPanelClose);
    }

    public void OnCorporClick() {
        HidePanel();
        CorporControl.Show(OnPanelClose);
    }

    public void OnPolicyClick() {
        HidePanel();
        PolicyControl.Show(OnPanelClose);
    }

    public void OnBudgetClick() {
        HidePanel();
        BudgetControl.Show(OnPanelClose);
    }

    public void OnAchieveClick() {
        HidePanel();
        AchieveControl.Show(OnPanelClose);
    }

    public void OnTdetailClick() {
        HidePanel();
        TdetailControl.Show(OnPanelClose);
    }

    public void OnTstateClick() {
        HidePanel();
        TstateControl.Show(OnPanelClose);
    }

    public void OnTwageClick() {
        HidePanel();
        TwageControl.Show(OnPanelClose);
    }

    public void OnRetireClick() {
        HidePanel();
        TretireControl.Show(OnPanelClose);
    }

    public void OnThelpClick() {
        HidePanel();
        ThelpControl.Show(OnPanelClose);
    }

    public void OnSdetailClick() {
        HidePanel();
        SdetailControl.Show(OnPanelClose);
    }

    public void OnSstateClick() {
        HidePanel();
        SstateControl.Show(OnPanelClose);
    }

    public void OnScourseClick() {
        HidePanel();
        ScourseControl.Show(OnPanelClose);
    }

    public void OnHdetailClick() {
        HidePanel();
        HdetailControl.Show(OnPanelClose);
    }

    public void OnHstateClick() {
        HidePanel();
        HstateControl.Show(OnPanelClose);
    }

    public void OnHbuildClick() {
        HidePanel();
        HbuildControl.Show(OnPanelClose);
    }

    public void OnHkeepClick() {
        HidePanel();
        HkeepControl.Show(OnPanelClose);
    }

    public void OnHhelpClick() {
        HidePanel();
        HhelpControl.Show(OnPanelClose);
    }

    public void OnSetupClick() {
        HidePanel();
        SetupControl.Show(OnPanelClose);
    }

    public void OnRankClick() {
        HidePanel();
        RankControl.Show(OnPanelClose);
    }

    public void OnVersionClick() {
        HidePanel();
        VersionControl.Show(OnPanelClose);
    }

    public void OnActiveClick() {
        HidePanel();
        ActiveControl.Show(OnPanelClose);
    }

    /// <summary>
    /// Setting the Init state here closes all panels and locks the menu through OnStateChange when
    /// the change is raised, before GameControl returns home.
    /// </summary>
    public void OnExitClick() {
        StageManager.Instance.State = StageState.Init;

        GameControl.Instance.Home();
    }

    /// <summary>
    /// The button stays disabled until OnSponsorClose runs, so repeated taps cannot start a second
    /// ad or prompt.
    /// </summary>
    public void OnAddClick() {
        AddButton.enabled = false;

        if (StageManager.Instance.SchoolInfo.ActivityInfo.CanSponsor()) {
            AdsControl.Instance.ShowAds(OnAdsCallback);
        } else {
            SponsorControl.SetContent(HeadMaster.Conf.ConfManager.Instance.PromptKeys["DisableSponsor"]);
            SponsorControl.Show(OnSponsorClose);
        }
    }

    public void OnPanelClose() {
        ShowPanel();
    }

    private void OnShareCall() {
        // The repute bonus comes from the config row for the school's current level, so a
        // higher-level school may get a different share_add.
        int add = HeadMaster.Conf.ConfManager.Instance.SchoolLevels[StageManager.Instance.SchoolInfo.Level].share_add;
        StageManager.Instance.SchoolInfo.IncreaseRepute(add);
    }

    /// <summary>
    /// Builds a GET query string by plain appending. The school name is escaped because it is free
    /// text, and the other values go in as their ToString text. user_key joins the device
    /// identifier and the DataManager ident with a hyphen.
    /// </summary>
    private void ServerSave() {
        HeadMaster.Data.SchoolInfo info = StageManager.Instance.SchoolInfo;

        StringBuilder str = new StringBuilder();
        str.Append(GameConfig.SaveUrl);
        str.Append("?plat_id=");
        str.Append(GameConfig.PlatID);
        str.Append("&game_id=");
        str.Append(GameConfig.GameID);
        str.Append("&user_name=");
        str.Append(WWW.EscapeURL(info.Name));
        str.Append("&record1=");
        str.Append(info.Prestige);
        str.Append("&record2=");
        str.Append(info.CalcScore());
        str.Append("&record3=");
        str.Append(info.Money);
        str.Append("&record4=");
        str.Append(info.Area);
        str.Append("&user_time=");
        str.Append(StageManager.Instance.TimeManager.EncodeTime());
        str.Append("&user_key=");
        str.Append(SystemInfo.deviceUniqueIdentifier);
        str.Append("-");
        str.Append(GameControl.Instance.DataManager.GetIdent());

        HttpService.Instance.AsyncGet(str.ToString(), OnSaveCall);
    }

    /// <summary>
    /// A failed request (success false) and a nonzero code are both dropped silently, and any parse
    /// error or missing key is only logged, so saving never depends on the ranking reply.
    /// </summary>
    private void OnSaveCall(bool success, string data) {
        if (success) {
            try {
                Hashtable hash = MiniJson.jsonDecode(data) as Hashtable;
                // A missing key or a reply that is not a JSON object throws here and is caught
                // below.
                int code = int.Parse(hash["code"].ToString());

                if (code == 0) {
                    string name = StageManager.Instance.SchoolInfo.Name;
                    int rank = int.Parse(hash["rank"].ToString());
                    int win_count = int.Parse(hash["win"].ToString());

                    // The prompt format receives the school name, the rank and the win count, in
                    // that order, as its arguments.
                    StageManager.Instance.ShowControl.AppendPrompt(string.Format(HeadMaster.Conf.ConfManager.Instance.PromptKeys["RankPrompt"], name, rank, win_count), 1);
                }
            } catch (System.Exception ex) {
                Debug.LogError(ex.Message);
            }
        }
    }

    /// <summary>
    /// This is the only place that re-enables AddButton, for both the ad path and the
    /// disabled-sponsor path.
    /// </summary>
    private void OnSponsorClose() {
        SponsorControl.Hide();

        AddButton.enabled = true;
    }

    private void OnAdsCallback(AdsType type) {
        // Selects the sponsor tier by ad type: index 1 by default, 2 for Interstitial, 3 for
        // RewardedVideo. For example, a rewarded video reads SchoolSponsors[level][3].
        int index = 1;
        switch (type) {
            case AdsType.Interstitial: { index = 2; } break;
            case AdsType.RewardedVideo: { index = 3; } break;
        }
        HeadMaster.Data.SchoolInfo info = StageManager.Instance.SchoolInfo;
        HeadMaster.Conf.SchoolSponsor sponsor = HeadMaster.Conf.ConfManager.Instance.SchoolSponsors[info.Level][index];
        SponsorControl.SetContent(string.Format(sponsor.prompt, GameControl.Instance.RandomSponsor(index), HeadMaster.Base.CommonTool.ValueToCStr(sponsor.money)));
        // The flag is set and the money is added before the dialog appears, so the reward is kept
        // even if the dialog is never closed.
        info.ActivityInfo.SponsorFlag = true;
        info.IncreaseMoney(sponsor.money);

        SponsorControl.Show(OnSponsorClose);
    }
}
