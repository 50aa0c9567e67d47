/*
 * Plays the guide dialogue as a series of numbered messages, typing each one out a character at a
 * time and calling the close callback after the last one. A click during typing shows the whole
 * message at once; a click after it advances to the next message.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using HeadMaster.Conf;

public class GuideControl : MonoBehaviour
{
    public Text TalkText;
    public float TalkSpeed;
    
    private int _talk_index;
    private string _talk_msg;
    private Coroutine _talk_coroutine;
    private UnityAction _close_event;

    // 模块创建
    private void Awake()
    {
        _talk_msg = string.Empty;
        _talk_index = 0;
        _close_event = null;
        _talk_coroutine = null;
    }

    // 显示
    public void Show(UnityAction close_event)
    {
        gameObject.SetActive(true);

        _close_event = close_event;
        // Starting from 0 means the increment in ShowText shows message 1 first; the first missing
        // number ends the guide.
        _talk_index = 0;
        _talk_msg = string.Empty;
        
        ShowText();
    }
    
    // 隐藏
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // 下一页脚本
    public void OnButtonClick()
    {
        if (_talk_coroutine != null) {
            StopCoroutine(_talk_coroutine);
            TalkText.text = _talk_msg;
            _talk_coroutine = null;
        } else {
            ShowText();
        }
    }
    
    // 显示对话内容
    private void ShowText()
    {
        _talk_index += 1;
        if (!ConfManager.Instance.GuideMsgs.ContainsKey(_talk_index)) {
            Hide();
            if (_close_event != null) {
                _close_event.Invoke();
            }
            return;
        }
        // Any {0} in a message is filled with the school's name.
        _talk_msg = string.Format(ConfManager.Instance.GuideMsgs[_talk_index].msg, StageManager.Instance.SchoolInfo.Name);
        _talk_coroutine = StartCoroutine(LittleShow());
    }

    // 逐字显示
    private IEnumerator LittleShow()
    {
        int index = 0;
        string show_msg = string.Empty;
        while (index < _talk_msg.Length) {
            show_msg += _talk_msg[index];
            TalkText.text = show_msg;
            yield return new WaitForSeconds(TalkSpeed);
            index++;
        }
        // Clearing the handle makes the next click advance instead of completing the text.
        _talk_coroutine = null;
    }
}
