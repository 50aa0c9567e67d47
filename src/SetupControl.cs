/*
 * Settings panel that mirrors GameControl's auto-save flag in two toggle buttons and, when closed,
 * hides itself and runs the callback given to Show.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SetupControl : MonoBehaviour {
	public GameObject SaveOpenBtn;
	public GameObject SaveCloseBtn;
	private UnityAction _close_event;
	private void Awake () {
		_close_event = null;
	}
	public void Show (UnityAction close_event) {
		gameObject.SetActive (true);
		_close_event = close_event;
		// Resyncs the buttons to the stored flag every time the panel opens.
		SetAutoSave (GameControl.Instance.AutoSave);
	}
	public void Hide () {
		gameObject.SetActive (false);
	}
	public void OnCloseClick () {
		Hide ();
		if (_close_event != null) {
			_close_event.Invoke ();
		}
	}
	public void SaveOpenClick () {
		GameControl.Instance.SetAutoSave (false);
		SetAutoSave (false);
	}
	public void SaveCloseClick () {
		GameControl.Instance.SetAutoSave (true);
		SetAutoSave (true);
	}
	/// <summary>
	/// On true, SaveOpenBtn shows and SaveCloseBtn hides, so clicking the visible button turns
	/// saving off; false does the reverse. Unassigned buttons are skipped.
	/// </summary>
	private void SetAutoSave (bool flag) {
		if (flag) {
			if (SaveOpenBtn) {
				SaveOpenBtn.SetActive (true);
			}
			if (SaveCloseBtn) {
				SaveCloseBtn.SetActive (false);
			}
		} else {
			if (SaveOpenBtn) {
				SaveOpenBtn.SetActive (false);
			}
			if (SaveCloseBtn) {
				SaveCloseBtn.SetActive (true);
			}
		}
	}
}
