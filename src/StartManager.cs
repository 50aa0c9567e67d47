/*
 * Start-screen singleton: Awake registers the instance and hides the save panel, and the start
 * button reopens that panel with no close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// 开始管理
/// </summary>
public class StartManager : MonoBehaviour 
{
	public static StartManager Instance; 			// 单例
	public SaveControl SaveControl;					// 存档面板

	void Awake()
	{
		Instance = this;
		SaveControl.Hide();
	}

	/// <summary>
	/// 点击开始按钮
	/// </summary>
	public void OnStartClick()
	{
		SaveControl.Show(null);
	}
}
