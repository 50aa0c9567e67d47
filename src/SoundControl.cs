/*
 * Plays sound effects and background music through two AudioSources that Awake adds to this
 * object, and keeps on/off choices for each in PlayerPrefs. Music follows the mode set by the last
 * call to OrderMusic, RepeatMusic or RandomMusic. Update calls PlayMusic whenever the music source
 * has nonzero volume, is idle and no effect is pending, and PlayMusic picks the next track for
 * that mode. PlayEffect stops the music and sets _effct_flag, so music restarts only after the
 * effect source stops. Zero volume both silences a source and keeps Update from restarting music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundControl : MonoBehaviour
{
	/// <summary>
	/// 音乐的字段
	/// </summary>
	private static string EffctKey = "Effct";
	private static string MusicKey = "Music";

	/// <summary>
	/// 单例
	/// </summary>
	public static SoundControl Instance;

	/// <summary>
	/// 音效按钮
	/// </summary>
	public GameObject EffctOpenBtn;
	public GameObject EffctCloseBtn;
	/// <summary>
	/// 音乐按钮
	/// </summary>
	public GameObject MusicOpenBtn;
	public GameObject MusicCloseBtn;

	/// <summary>
	/// 音效集合 
	/// </summary>
	public AudioClip[] EffctAssets;
	/// <summary>
	/// 背景音乐集合 
	/// </summary>
	public AudioClip[] MusicAssets;

	/// <summary>
	/// 音效源
	/// </summary>
	private AudioSource EffctAudio;
	/// <summary>
	/// 音乐源
	/// </summary>
	private AudioSource MusicAudio;

    private bool _effct_flag;

    private int _music_index;
    /// <summary>
    /// Mode PlayMusic uses to choose the next track; _music_index starts at -1, so the first
    /// OrderMusic plays index 0, and while the mode is None, Update's restart calls do nothing.
    /// </summary>
    private PlayType _play_type;

    void Awake()
    {
		Instance = this;

        _music_index = -1;
        _effct_flag = false;
        _play_type = PlayType.None;
		EffctAudio = gameObject.AddComponent<AudioSource>();
		EffctAudio.playOnAwake = false;

		MusicAudio = gameObject.AddComponent<AudioSource>();
		MusicAudio.playOnAwake = false;

		InitSoundBtn();
    }

    void Update()
    {
        // Tracks advance here: an AudioSource added by AddComponent does not loop, so when a clip
        // ends, the current mode picks the next one.
        if (!_effct_flag && MusicAudio.volume != 0.0f && !MusicAudio.isPlaying)
        {
            PlayMusic();
        }

        if (_effct_flag && !EffctAudio.isPlaying)
        {
            _effct_flag = false;
        }
    }

    public void OrderMusic()
    {
        if (MusicAssets.Length == 0)
            return;

        _music_index++;
        // Wraps after the last clip; e.g. with three clips the index runs 0, 1, 2, 0.
        if (_music_index == MusicAssets.Length)
        {
            _music_index = 0;
        }
        _play_type = PlayType.Order;
        PlaySound(MusicAudio, MusicAssets[_music_index]);
    }

    public void RepeatMusic()
    {
        if (MusicAssets.Length == 0)
            return;

        if (_music_index < 0)
        {
            _music_index = 0;
        }
        _play_type = PlayType.Repeat;
        PlaySound(MusicAudio, MusicAssets[_music_index]);
    }

    public void RandomMusic()
    {
        int length = MusicAssets.Length;
        if (length == 0)
            return;

        // Random.Range with int arguments excludes the maximum, so the index stays inside the
        // array, and the same track may play twice in a row.
        _music_index = Random.Range(0, length);
        _play_type = PlayType.Random;
        PlaySound(MusicAudio, MusicAssets[_music_index]);
    }

    private void PlayMusic()
    {
        switch (_play_type)
        {
            case PlayType.Order:
                OrderMusic();
                break;
            case PlayType.Repeat:
                RepeatMusic();
                break;
            case PlayType.Random:
                RandomMusic();
                break;
        }
    }

    public void PlayEffect(string name)
    {
        _effct_flag = true;
        MusicAudio.Stop();
        PlaySound(EffctAudio, GetEffctAudio(name));
    }

    public void PlayMusic(string name)
    {
        PlaySound(MusicAudio, GetMusicAudio(name));
    }

	public void EffctOpenClick()
	{
		// The stored value is 1 for on and 0 for off; clicking the button that shows while effects
		// are on turns them off and swaps the buttons.
		PlayerPrefs.SetInt(EffctKey, 0);
		PlayerPrefs.Save ();

		SetPlayEffct(false);
	}
	public void EffctCloseClick()
	{
		PlayerPrefs.SetInt(EffctKey, 1);
		PlayerPrefs.Save ();
		
		SetPlayEffct(true);
	}

	public void MusicOpenClick()
	{
		PlayerPrefs.SetInt(MusicKey, 0);
		PlayerPrefs.Save ();

		SetPlayMusic(false);
	}
	public void MusicCloseClick()
	{
		PlayerPrefs.SetInt(MusicKey, 1);
		PlayerPrefs.Save ();

		SetPlayMusic(true);
	}

	/// <summary>
	/// 初始化音乐音效按钮
	/// </summary>
	private void InitSoundBtn()
	{
		// 音效
		if (PlayerPrefs.HasKey(EffctKey)) 
		{
			// A stored value other than 1 means off, and a missing key means on, so both sounds
			// start enabled on a first run.
			if (PlayerPrefs.GetInt(EffctKey) == 1)
				SetPlayEffct(true);
			else
				SetPlayEffct(false);
		}
		else 
		{
			SetPlayEffct(true);
		}
		// 背景音乐
		if (PlayerPrefs.HasKey(MusicKey)) 
		{
			if (PlayerPrefs.GetInt(MusicKey) == 1)
				SetPlayMusic(true);
			else
				SetPlayMusic(false);
		}
		else 
		{
			SetPlayMusic(true);
		}
	}

	/// <summary>
	/// 得到音效片段
	/// </summary>
	private AudioClip GetEffctAudio(string name)
	{
		for (int i = 0; i < EffctAssets.Length; i++)
		{
			if (EffctAssets[i].name == name)
			{
				return EffctAssets[i];
			}
		}
		return null;
	}
	/// <summary>
	/// 得到背景音乐片段
	/// </summary>
	private AudioClip GetMusicAudio(string name)
	{
		for (int i = 0; i < MusicAssets.Length; i++)
		{
			if (MusicAssets[i].name == name)
			{
				return MusicAssets[i];
			}
		}
		return null;
	}

	private void SetPlayEffct(bool flag)
	{
		if (flag) 
		{
			EffctAudio.volume = 1.0f;
			
			if (EffctOpenBtn)
				EffctOpenBtn.gameObject.SetActive(true);
			
			if (EffctCloseBtn)
				EffctCloseBtn.gameObject.SetActive(false);
		} 
		else 
		{
			EffctAudio.volume = 0.0f;
			
			if (EffctOpenBtn)
				EffctOpenBtn.gameObject.SetActive(false);
			
			if (EffctCloseBtn)
				EffctCloseBtn.gameObject.SetActive(true);
		}
	}

	private void SetPlayMusic(bool flag)
	{
		if (flag) 
		{
			// Music plays at volume 0.2 and effects at 1.0; the nonzero volume also lets Update
			// restart music again.
			MusicAudio.volume = 0.2f;

			// When called from Awake the mode is still None, so this starts nothing; playback
			// begins once a mode method is called.
			PlayMusic();

			if (MusicOpenBtn)
				MusicOpenBtn.gameObject.SetActive(true);
			
			if (MusicCloseBtn)
				MusicCloseBtn.gameObject.SetActive(false);
		} 
		else
		{
			// Update checks for zero volume, so it does not undo this Stop on the next frame.
			MusicAudio.volume = 0.0f;
			MusicAudio.Stop ();
			
			if (MusicOpenBtn)
				MusicOpenBtn.gameObject.SetActive(false);
			
			if (MusicCloseBtn)
				MusicCloseBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name="source">音效源</param>
	/// <param name="clip">音效片段</param>
	private void PlaySound(AudioSource source, AudioClip clip)
	{
		// A null clip, such as GetEffctAudio or GetMusicAudio returns for a name they don't find,
		// leaves the source as it was.
		if (clip != null)
		{
			source.clip = clip;
			source.Play();
		}
	}
}
