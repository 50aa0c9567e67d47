/*
 * Shows a one-button message panel and, while it is open, switches the stage from Work to Special.
 * Hide restores the state that Show saved and removes the button's listeners, so each Show needs a
 * matching Hide.
 */
using HeadMaster.Conf;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SponsorControl : MonoBehaviour
{
	public Text ContentText;
	public Button MiddleButton;

    private StageState _state;

	// Use this for initialization
	void Awake ()
	{
        _state = StageManager.Instance.State;
	}

	public void SetContent(string info)
	{
		ContentText.text = info;
	}

    public void Show(UnityAction ok_event)
	{
		try
        { 
			gameObject.SetActive(true);

            MiddleButton.gameObject.SetActive(true);
            MiddleButton.onClick.AddListener(ok_event);

            _state = StageManager.Instance.State;
            if(_state == StageState.Work)
            {
                StageManager.Instance.State = StageState.Special;
            }
		}
		catch(Exception e)
		{
			Debug.LogError (e.Message);
		}
	}

	public void Hide() 
	{
		gameObject.SetActive(false);
        StageManager.Instance.State = _state;
        MiddleButton.onClick.RemoveAllListeners();
	}
}
