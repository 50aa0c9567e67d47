/*
 * Shows the installed and newest app versions and offers an update link. Awake records
 * Application.version and starts an asynchronous HTTP request whose Callback reads the newest
 * Android version and URL from JSON and sets the update flag. Until that reply fills in the newest
 * version, Show displays the current version in both places. OnUpdateClick opens the update URL
 * only when the flag is set; otherwise it reveals the prompt text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;

public class VersionControl : MonoBehaviour
{
    public Text NowText;
    public Text NewText;
    public Text PromptText;

    string _version_new = string.Empty;
    string _version_url = string.Empty;
    string _version_now = string.Empty;

    bool _is_update = false;

    UnityAction _close_event;

    void Awake()
    {
        _close_event = null;

        _version_now = Application.version;
        PromptText.gameObject.SetActive(false);

        HttpService.Instance.AsyncGet(GameConfig.VersionUrl, Callback);
    }

    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);
        _close_event = close_event;

        NowText.text = _version_now;
        if (_version_new == string.Empty)
        {
            NewText.text = _version_now;
        }
        else
        {
            NewText.text = _version_new;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();
        if (_close_event != null)
            _close_event();
    }

    public void OnUpdateClick()
    {
        if (_is_update == true)
        {
            Application.OpenURL(_version_url);
        }
        else
        {
            PromptText.gameObject.SetActive(true);
        }
    }

    void Callback(bool success, string data)
    {
        if (success == true)
        {
            try
            {
                Hashtable table = MiniJson.jsonDecode(data) as Hashtable;
                if (table != null)
                {
                    _version_new = table["NewVersionAndroid"].ToString();
                    _version_url = table["AndroidUpdateURL"].ToString();

                    string[] new_version = _version_new.Split('.');
                    string[] now_version = _version_now.Split('.');

                    // Only the major and minor parts are compared: 2.1 against 1.9 sets the flag
                    // by major, 1.3 against 1.2 by minor, and 1.2.5 against 1.2.0 leaves it false.
                    if (int.Parse(new_version[0]) > int.Parse(now_version[0]))
                    {
                        _is_update = true;
                    }
                    else if (int.Parse(new_version[0]) == int.Parse(now_version[0]))
                    {
                        if (int.Parse(new_version[1]) > int.Parse(now_version[1]))
                        {
                            _is_update = true;
                        }
                    }

                    NewText.text = _version_new;
                }
            }
            catch (Exception ex)
            {
                // Missing keys, non-numeric parts or a version with fewer than two parts throw
                // inside the try and are only logged, leaving the flag unchanged.
                Debug.LogError(ex.Message);
            }
        }
    }
}
