/*
 * Acts as the scene-wide entry point. It switches among the start, create and stage panels, and
 * starts saved or new games through the data manager and StageManager. It also keeps the auto-save
 * choice in PlayerPrefs and fetches a sponsor list over HTTP. Awake sets up the singleton and
 * instance state; Start loads configuration, shows the start panel, reads the saved setting and
 * requests sponsors. Sponsor names arrive asynchronously, so RandomSponsor returns its default
 * name until the callback has filled the table.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using HeadMaster.Conf;

public class GameControl : MonoBehaviour
{
    // 实例变量
    public static GameControl Instance;

    // 帧数
    public int FrameRate = 20;

    // 不同界面
    public GameObject StartPanel;
    public GameObject CreatePanel;
    public GameObject StagePanel;

    // 是否自动保存
    private static string AutoSaveKey = "IsAutoSave";
    /// <summary>
    /// Set to true in Awake, then replaced by the stored setting in LoadAutoSave.
    /// </summary>
    private bool _auto_save;

    // 数据管理器
    private DataManager _data_manager;

    // 赞助名单
    private Dictionary<int, List<string>> _sponsor_dict;

    // 是否自动保存
    public bool AutoSave{
        get{return _auto_save;}
    }
    
    // 获取数据管理器
    public DataManager DataManager{
        get{return _data_manager;}
    }

    // 开始
    private void Awake()
    {
    	// 初始化实例
    	Instance = this;
    	_auto_save = true;
    	_data_manager = new DataManager();
    	// 初始化参数
    	Application.targetFrameRate = FrameRate;
    	_sponsor_dict = new Dictionary<int, List<string>>();
    	// 安卓添加组件
        if (PlatformTool.IsAndroid) {
            gameObject.AddComponent<UmengManager>();
        }
    }

    // 开始
    private void Start()
    {
    	// 背景音乐
    	SoundControl.Instance.OrderMusic();
        // 初始化
        ConfManager.Instance.Init();
        // 首页界面
        SetPanel(StartPanel);
        // 读取设置
    	LoadAutoSave();
        // 拉去赞助
        ServerSponsor();
    }

    private void SetPanel(GameObject panel)
    {
        // All three panels are hidden before the requested one is shown, so only that panel is
        // active afterwards.
        StartPanel.SetActive(false);
        CreatePanel.SetActive(false);
        StagePanel.SetActive(false);
        panel.SetActive(true);
    }
    
    // 首页
    public void Home()
    {
        SetPanel(StartPanel);
    }

    // 加载
    public void Load(int ident)
    {
        // The slot is recorded in the data manager before its data is fetched for StartOld, which
        // receives false here and true from LoadAuto.
        _data_manager.SetIdent(ident);
        SetPanel(StagePanel);
        StageManager.Instance.StartOld(_data_manager.Get(ident), false);
    }
    
    // 自动加载
    public void LoadAuto()
    {
        SetPanel(StagePanel);
        StageManager.Instance.StartOld(_data_manager.GetAuto(), true);
    }

    // 新建
    public void Create(int ident)
    {
        // Only the slot is recorded here. Join takes no slot and starts the stage with the name
        // alone, so the slot set here stays in the data manager.
        _data_manager.SetIdent(ident);
        SetPanel(CreatePanel);
        CreatePanel.GetComponent<CreateManager>().Start();
    }

    // 加入
    public void Join(string name)
    {
        SetPanel(StagePanel);
        StageManager.Instance.StartNew(name);
    }

    // 自动保存
    public void SetAutoSave(bool flag)
    {
    	if (flag) {
    		// Stored as 1 or 0 and saved at once, so the choice is on disk without waiting for a
    		// later PlayerPrefs.Save.
    		PlayerPrefs.SetInt(AutoSaveKey, 1);
    		PlayerPrefs.Save();
    	} else {
    		PlayerPrefs.SetInt(AutoSaveKey, 0);
    		PlayerPrefs.Save();
    	}
    	_auto_save = flag;
    }

    // 随机赞助商
    public string RandomSponsor(int level)
    {
        string ret = "示例团队";
        // An unknown level, or one with an empty list, yields the fixed default name.
        if (!_sponsor_dict.ContainsKey(level) || _sponsor_dict[level].Count == 0) {
            return ret;
        }
        int total = _sponsor_dict[level].Count;
        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to total-1;
        // with 3 names it is 0, 1 or 2.
        return _sponsor_dict[level][Random.Range(0, total)];
    }

    // 读取
    private void LoadAutoSave()
    {
    	// A missing key means auto-save is on; any stored value other than 1 means it is off.
    	if (PlayerPrefs.HasKey(AutoSaveKey)) {
    		if (PlayerPrefs.GetInt(AutoSaveKey) == 1) {
    			_auto_save = true;
    		} else {
    			_auto_save = false;
    		}
    	} else {
    		_auto_save = true;
    	}
    }

    // 登录服务器
    private void ServerLogin()
    {
        // 登录
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // The query carries the platform and game IDs, the device's IP address from Network.player
        // and the device's unique identifier; the reply goes to LoginCallback.
        builder.Append(GameConfig.LoginUrl);
        builder.Append("?plat_id=");
        builder.Append(GameConfig.PlatID);
        builder.Append("&game_id=");
        builder.Append(GameConfig.GameID);
        builder.Append("&login_ip=");
        builder.Append(Network.player.ipAddress);
        builder.Append("&user_key=");
        builder.Append(SystemInfo.deviceUniqueIdentifier);
        HttpService.Instance.AsyncGet(builder.ToString(), LoginCallback);
    }
    
    // 拉取赞助
    private void ServerSponsor()
    {
        HttpService.Instance.AsyncGet(GameConfig.SponsorUrl, SponsorCallback);
    }

    // 登录成功
    private void LoginCallback(bool success, string data)
    {
        if (success) {
            try {
                Hashtable root = MiniJson.jsonDecode(data) as Hashtable;
                // A reply with code 0 returns at once; a failure to parse is only logged.
                if (int.Parse(root["code"].ToString()) == 0) {
                    return;
                }
            }
            catch (System.Exception e) {
                Debug.LogError(e.Message);
            }
        }
    }
    
    // 赞助成功
    private void SponsorCallback(bool success, string data)
    {
        if (success) {
            try {
                int level;
                Hashtable root = MiniJson.jsonDecode(data) as Hashtable;
                // The reply is a JSON object whose keys are sponsor levels, given as strings, and
                // whose values are arrays of names.
                foreach (DictionaryEntry iter in root){
                    level = int.Parse(iter.Key.ToString());
                    // Each level in the reply replaces its old list, and levels absent from the
                    // reply keep theirs. If an exception occurs partway through, the levels
                    // already read stay in place.
                    _sponsor_dict[level] = new List<string>();
                    foreach (object name in (iter.Value as ArrayList)) {
                        _sponsor_dict[level].Add(name.ToString());
                    }
                }
            }
            catch (System.Exception e) {
                Debug.LogError(e.Message);
            }
        }
    }
}
