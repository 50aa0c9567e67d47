/*
 * Tests for the path from start-up into a game: config and music loading, the home screen, the
 * create steps, the guide, the menu and the settings. Each test calls Play.Start first and then
 * drives the UI through its click handlers. Music reads a private field of the sound singleton by
 * reflection to check which clip plays and at what volume.
 */
using System.Collections;
using System.Reflection;
using System.Threading;
using HeadMaster.Base;
using HeadMaster.Conf;
using UnityEngine;
using Xunit;

public class StartTests
{
    private static AudioSource Music()
    {
        // GetField returns null if the field is renamed, and the GetValue call then throws
        // NullReferenceException, so that change fails every test that uses Music.
        return (AudioSource)typeof(SoundControl).GetField("MusicAudio", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(SoundControl.Instance);
    }

    // The start loads the config, shows only the home screen, orders the scene's music and fetches the sponsor names.
    [Fact]
    public void StartShowsHomeWithMusicAndSponsors()
    {
        Play.Start();
        GameControl game = Play.Game;

        // The raw JSON is decoded into rows and compared by count, so each row of teacher_init
        // must become one entry in TeacherInits.
        var rows = (ArrayList)MiniJson.jsonDecode(Resources.Load<TextAsset>("Config/teacher_init").text);
        Assert.Equal(rows.Count, ConfManager.Instance.TeacherInits.Count);
        Assert.Same(SoundControl.Instance.MusicAssets[0], Music().clip);
        Assert.True(Music().isPlaying);
        Assert.True(game.StartPanel.activeSelf);
        Assert.False(game.CreatePanel.activeSelf || game.StagePanel.activeSelf);
        Assert.False(StartManager.Instance.SaveControl.gameObject.activeSelf);
        // Right after start the sponsor names are not yet known and the placeholder is returned;
        // the loop waits up to 500 rounds of 10 ms and a frame for the server's list.
        Assert.Equal("示例团队", game.RandomSponsor(3));
        for (int i = 0; i < 500 && game.RandomSponsor(3) == "示例团队"; i++)
        {
            Thread.Sleep(10);
            Play.Frames(1);
        }
        Assert.Contains(game.RandomSponsor(3), new[] { "天枢集团", "鸿远基金会", "博雅教育集团" });
        Assert.Contains(game.RandomSponsor(1), new[] { "晨曦小组", "青禾工作室", "远山团队" });
    }

    // The create screen walks its steps, refuses an empty name, then joins the game in the chosen slot.
    [Fact]
    public void CreateRefusesEmptyNameThenJoins()
    {
        Play.Start();
        StartManager.Instance.OnStartClick();
        // Child 6 of row 2 starts the save slot that GetIdent reports as 2 at the end.
        Play.Click(Play.Row(2).GetChild(6));
        CreateManager create = CreateManager.Instance;
        Assert.True(Play.Game.CreatePanel.activeSelf);
        Assert.True(create.Step1Panel.activeSelf);
        // Step 1 goes to step 2 through OnNoClick and step 2 to step 3 through OnOkClick; each
        // step hides the one before it.
        create.OnNoClick();
        Assert.True(create.Step2Panel.activeSelf && !create.Step1Panel.activeSelf);
        create.OnOkClick();
        Assert.True(create.Step3Panel.activeSelf && !create.Step2Panel.activeSelf);

        create.OnDoClick();
        Assert.Equal("请先输入名称！", create.PromptText.text);
        Assert.True(create.PromptText.gameObject.activeSelf);
        Assert.False(Play.Game.StagePanel.activeSelf);

        create.NameInput.text = "明德";
        create.OnDoClick();
        Assert.True(Play.Game.StagePanel.activeSelf && !Play.Game.CreatePanel.activeSelf);
        // The typed name gets the 高中 suffix, on the school and on the HUD alike.
        Assert.Equal("明德高中", Play.Stage.SchoolInfo.Name);
        Assert.Equal("明德高中", Play.Stage.ShowControl.NameText.text);
        Assert.Equal(2, Play.Game.DataManager.GetIdent());
    }

    // A new game starts on 1/7/1 in the guide; finishing it gives the starting money and area and sets the game working.
    [Fact]
    public void GuideGivesStartingMoneyAndArea()
    {
        Play.Start();
        Play.Create("育才");
        var info = Play.Stage.SchoolInfo;
        long money = info.Money;
        int area = info.Area;
        Assert.Equal(StageState.Guide, Play.Stage.State);
        // 10701 encodes year 1, month 7, day 1 as year×10000 + month×100 + day.
        Assert.Equal(10701, Play.Stage.TimeManager.EncodeTime());
        Play.Stage.GuideControl.OnButtonClick();
        Assert.Equal("欢迎来到育才高中！我是教育局派来的助理。", Play.Stage.GuideControl.TalkText.text);
        // A hundred frames leave the state at Guide, so the game cannot start working until the
        // guide is finished.
        Play.Frames(100);
        Assert.Equal(StageState.Guide, Play.Stage.State);

        Play.Guide();
        Assert.False(Play.Stage.GuideControl.gameObject.activeSelf);
        Assert.True(info.Guide);
        // The starting money and area are added on top of what the school had before the guide,
        // both taken from SchoolParams.
        Assert.Equal(money + ConfManager.Instance.SchoolParams["MoneyInit"], info.Money);
        Assert.Equal(area + ConfManager.Instance.SchoolParams["AreaInit"], info.Area);
        Assert.Equal(CommonTool.ValueToCStr(info.Money), Play.Stage.ShowControl.MoneyText.text);
        Assert.NotEqual(StageState.Guide, Play.Stage.State);
        Assert.NotEqual(StageState.Init, Play.Stage.State);
    }

    // The menu toggles its panels and pauses the clock while it is open; a detail screen gives the panels back;
    // exit goes home.
    [Fact]
    public void MenuPausesTogglesPanelsAndExitsHome()
    {
        Play.Start();
        Play.NewSchool("实验");
        Play.OpenMenu();
        HandleControl handle = Play.Handle;
        int date = Play.Stage.TimeManager.EncodeTime();
        Assert.True(handle.MenuPanel.activeSelf);
        Assert.Equal(StageState.Pause, Play.Stage.State);
        // While the menu is open the date does not move even after 100 frames; the check at the
        // bottom shows that closing the menu lets it move again.
        Play.Frames(100);
        Assert.Equal(date, Play.Stage.TimeManager.EncodeTime());

        // School and teacher panels exclude each other; the status screen hides the menu and the
        // open panel, and closing it shows both again.
        handle.OnSchoolClick();
        handle.OnTeacherClick();
        Assert.True(handle.TeacherPanel.activeSelf && !handle.SchoolPanel.activeSelf);
        handle.OnDetailClick();
        Assert.True(handle.StatusControl.gameObject.activeSelf);
        Assert.False(handle.MenuPanel.activeSelf || handle.TeacherPanel.activeSelf);
        handle.StatusControl.OnCloseClick();
        Assert.True(handle.MenuPanel.activeSelf && handle.TeacherPanel.activeSelf);
        handle.OnTeacherClick();
        Assert.False(handle.TeacherPanel.activeSelf);
        Assert.Equal(StageState.Pause, Play.Stage.State);

        handle.OnMenuClick();
        Assert.Equal(StageState.Work, Play.Stage.State);
        Play.Frames(100);
        Assert.NotEqual(date, Play.Stage.TimeManager.EncodeTime());

        handle.OnExitClick();
        Assert.True(Play.Game.StartPanel.activeSelf && !Play.Game.StagePanel.activeSelf);
        Assert.Equal(StageState.Init, Play.Stage.State);
    }

    // The settings switch autosave, sound and music off and on; with autosave off days pass without an autosave.
    [Fact]
    public void SettingsSwitchAutosaveSoundAndMusic()
    {
        Play.Start();
        Play.NewSchool("启航");
        Play.OpenMenu();
        Play.Handle.OnSystemClick();
        Play.Handle.OnSetupClick();
        SetupControl setup = Play.Handle.SetupControl;
        SoundControl sound = SoundControl.Instance;
        Assert.True(setup.SaveOpenBtn.activeSelf && !setup.SaveCloseBtn.activeSelf);
        // The three clicks switch autosave, music and effects off; a music volume of 0 shows that
        // switching music off mutes the clip.
        setup.SaveOpenClick();
        sound.MusicOpenClick();
        sound.EffctOpenClick();
        Assert.True(setup.SaveCloseBtn.activeSelf && !setup.SaveOpenBtn.activeSelf);
        Assert.True(sound.MusicCloseBtn.activeSelf && !sound.MusicOpenBtn.activeSelf);
        Assert.True(sound.EffctCloseBtn.activeSelf && !sound.EffctOpenBtn.activeSelf);
        Assert.Equal(0f, Music().volume);
        setup.OnCloseClick();
        Play.Handle.OnMenuClick();
        Play.Days(2);
        // Two days pass with autosave off and no autosave exists.
        Assert.Null(Play.Game.DataManager.GetAuto());

        Play.OpenMenu();
        Play.Handle.OnSetupClick();
        setup.SaveCloseClick();
        sound.MusicCloseClick();
        Assert.True(setup.SaveOpenBtn.activeSelf && sound.MusicOpenBtn.activeSelf);
        // Switching music back on gives a volume of 0.2, and with autosave on the next day writes
        // an autosave dated to the current day.
        Assert.Equal(0.2f, Music().volume);
        setup.OnCloseClick();
        Play.Handle.OnMenuClick();
        Play.Days(1);
        Assert.Equal(Play.Stage.TimeManager.CurrentDay, Play.Game.DataManager.GetAuto().Day);
    }
}
