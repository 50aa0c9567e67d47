using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using HeadMaster.Conf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps its managers in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as its player does, on the scene the example lays out.
public static class Play
{
    public static GameControl Game;
    public static StageManager Stage;
    public static HandleControl Handle;

    public static PopupControl Popup
    {
        get { return Stage.PopupPanel.GetComponent<PopupControl>(); }
    }

    // A new scene with a saves folder of its own and the server stand-in up, run to the start screen.
    public static void Start()
    {
        Server.Up();
        // The game loads its tables once a run: each scene here starts with none, as a new run does.
        typeof(ConfManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("headmaster").FullName);
        Game = Program.SetUp();
        Stage = Game.StagePanel.GetComponent<StageManager>();
        Handle = Game.StagePanel.GetComponent<HandleControl>();
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Step();
        }
    }

    public static Transform Row(int slot)
    {
        return StartManager.Instance.SaveControl.ListPanel.transform.GetChild(slot - 1);
    }

    public static void Click(Transform button)
    {
        button.GetComponent<Button>().onClick.Invoke();
    }

    // The start button, the slot's create button, a name, then the guide clicked through.
    public static void NewSchool(string name, int slot = 1)
    {
        Create(name, slot);
        Guide();
    }

    public static void Create(string name, int slot = 1)
    {
        StartManager.Instance.OnStartClick();
        Click(Row(slot).GetChild(6));
        CreateManager.Instance.NameInput.text = name;
        CreateManager.Instance.OnDoClick();
    }

    public static void Guide()
    {
        for (int frame = 0; Stage.State == StageState.Guide; frame++)
        {
            Assert.True(frame < 1000, "the guide does not end");
            Stage.GuideControl.OnButtonClick();
            Frames(1);
        }
    }

    // Plays whole days of frames, answering each popup or panel through its own buttons.
    public static void Days(int days)
    {
        int passed = 0;
        HeadMaster.Base.TimeEvent count = () => passed++;
        Stage.TimeManager.OnDayChange += count;
        for (int frame = 0; passed < days; frame++)
        {
            Assert.True(frame < (days + 1) * 200, "the game stopped at " + Stage.TimeManager.EncodeTime());
            Answer();
            Frames(1);
        }
        Stage.TimeManager.OnDayChange -= count;
    }

    // Plays on, answering every other popup, until an open popup is the one wanted; as Days, within days.
    public static PopupControl Until(Func<PopupControl, bool> wanted, int days,
        [CallerArgumentExpression("wanted")] string what = null)
    {
        for (int frame = 0; !(Stage.PopupPanel.activeSelf && wanted(Popup)); frame++)
        {
            Assert.True(frame < (days + 1) * 200, "no popup meeting " + what + " by " + Stage.TimeManager.EncodeTime());
            Answer();
            Frames(1);
        }
        return Popup;
    }

    // Answers what is open until the stage works again; as Days, within days.
    public static void Settle(int days)
    {
        for (int frame = 0; Stage.State != StageState.Work; frame++)
        {
            Assert.True(frame < (days + 1) * 200, "still busy on " + Stage.TimeManager.EncodeTime());
            Answer();
            Frames(1);
        }
    }

    // Lets the game run freely, then opens the menu, which pauses it.
    public static void OpenMenu()
    {
        Settle(9);
        Handle.OnMenuClick();
    }

    // The buttons a player presses on what is open: panels opened over a popup first, then the popup.
    public static void Answer()
    {
        if (Stage.State != StageState.Popup)
        {
            return;
        }
        if (Stage.LoanPanel.activeSelf) { Stage.LoanPanel.GetComponent<LoanControl>().OnConfirmClick(); return; }
        if (Stage.SheetPanel.activeSelf) { Stage.SheetPanel.GetComponent<SheetControl>().OnCloseClick(); return; }
        if (Stage.BudgetPanel.activeSelf) { Stage.BudgetPanel.GetComponent<BudgetControl>().OnCloseClick(); return; }
        if (Stage.TstatePanel.activeSelf) { Stage.TstatePanel.GetComponent<TstateControl>().OnCloseClick(); return; }
        if (Stage.SstatePanel.activeSelf) { Stage.SstatePanel.GetComponent<SstateControl>().OnCloseClick(); return; }
        if (Stage.ScorePanel.activeSelf) { Stage.ScorePanel.GetComponent<ScoreControl>().OnCloseClick(); return; }
        if (Stage.AdmitPanel.activeSelf) { Stage.AdmitPanel.GetComponent<AdmitControl>().OnCloseClick(); return; }
        if (Stage.EnrollPanel.activeSelf) { Stage.EnrollPanel.GetComponent<EnrollControl>().OnConfirmClick(); return; }
        if (Stage.CoursePanel.activeSelf)
        {
            // The lessons left over go to the first subject before the timetable is confirmed.
            var course = Stage.CoursePanel.GetComponent<CourseControl>();
            while (course.OverplusText.text != "0")
            {
                Click(course.ListControl.transform.GetChild(0).GetChild(2));
            }
            course.OnConfirmClick();
            return;
        }
        var popup = Stage.PopupPanel.GetComponent<PopupControl>();
        foreach (Button button in new[] { popup.RightButton, popup.MiddleButton, popup.LeftButton })
        {
            if (Stage.PopupPanel.activeSelf && button.gameObject.activeSelf)
            {
                button.onClick.Invoke();
                return;
            }
        }
    }

    public static string Cell(ListControl list, int row, int column)
    {
        return list.transform.GetChild(row).GetChild(column).GetComponent<Text>().text;
    }

    // The texts of one column of a list's shown rows.
    public static string[] Column(ListControl list, int column)
    {
        return list.transform.Cast<Transform>().Where(row => row.gameObject.activeSelf)
            .Select(row => row.GetChild(column).GetComponent<Text>().text).ToArray();
    }

    // The text on a button.
    public static string Label(Button button)
    {
        return button.transform.GetChild(0).GetComponent<Text>().text;
    }
}
