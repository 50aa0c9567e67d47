/*
 * Drives the start screen's slot list through Play. Each test starts a fresh game, creates schools
 * and saves and exits through the in-game menu. It then reads and clicks the children of
 * StartManager's SaveControl rows. By how they are used, child 3 continues, child 4 reopens, child
 * 5 deletes and child 6 creates. Text reports a hidden field as null, and Date spells an encoded
 * day as the slot list does.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
    private static string Text(Transform row, int child)
    {
        Transform item = row.GetChild(child);
        // A hidden child yields null rather than its stale text, so Assert.Null below means the
        // field is not shown.
        return item.gameObject.activeSelf ? item.GetComponent<Text>().text : null;
    }

    private static string Date(int code)
    {
        // EncodeTime packs year, month and day as digits, so 10701 becomes 1年7月1日: 10701 / 10000 =
        // 1, 10701 / 100 % 100 = 7, 10701 % 100 = 1.
        return code / 10000 + "年" + code / 100 % 100 + "月" + code % 100 + "日";
    }

    // The slot screen lists saved schools and empty slots; delete asks first (cancel keeps the slot),
    // reopen clears the slot and starts a new school in it.
    [Fact]
    public void SlotScreenListsDeletesAndReopens()
    {
        Play.Start();
        Play.NewSchool("一中");
        Play.OpenMenu();
        Play.Handle.OnSaveClick();
        Play.Handle.OnExitClick();
        // Create's slot argument puts the second school in slot 2, so slot 3 stays empty.
        Play.NewSchool("二中", 2);
        Play.OpenMenu();
        Play.Handle.OnSaveClick();
        Play.Handle.OnExitClick();

        SaveControl save = StartManager.Instance.SaveControl;
        StartManager.Instance.OnStartClick();
        Assert.Equal(new[] { "一中高中", "1年7月1日" }, new[] { Text(Play.Row(1), 0), Text(Play.Row(1), 1) });
        Assert.Equal("二中高中", Text(Play.Row(2), 0));
        // An empty slot shows child 2 and the create button but no continue button.
        Assert.True(Play.Row(3).GetChild(2).gameObject.activeSelf && Play.Row(3).GetChild(6).gameObject.activeSelf);
        Assert.False(Play.Row(3).GetChild(3).gameObject.activeSelf);

        Play.Click(Play.Row(2).GetChild(5));
        Assert.Equal("确认删除二中高中存档吗？", save.ContentText.text);
        Play.Click(save.CancelButton.transform);
        // Cancel only hides the confirmation panel; the row keeps its school.
        Assert.False(save.NextPanel.activeSelf);
        Assert.Equal("二中高中", Text(Play.Row(2), 0));
        Play.Click(Play.Row(2).GetChild(5));
        Play.Click(save.ConfirmButton.transform);
        Assert.Null(Text(Play.Row(2), 0));
        Assert.True(Play.Row(2).GetChild(6).gameObject.activeSelf);

        Play.Click(Play.Row(1).GetChild(4));
        Assert.Equal("确认重开一中高中存档吗？", save.ContentText.text);
        Play.Click(save.ConfirmButton.transform);
        Assert.True(Play.Game.CreatePanel.activeSelf && !save.gameObject.activeSelf);
        // Reopening leaves slot 1 current with its saved data gone, before the new school is
        // named.
        Assert.Equal(1, Play.Game.DataManager.GetIdent());
        Assert.Null(Play.Game.DataManager.Get(1));
    }

    // A manual save, continued from its slot, gives back the game as saved; the autosave continues the later day.
    [Fact]
    public void ManualSaveLoadsBackFromSlotAndAutosave()
    {
        Play.Start();
        Play.NewSchool("三中");
        Play.Days(3);
        Play.OpenMenu();
        var info = Play.Stage.SchoolInfo;
        // Money is changed before saving, so a match after loading proves it came from the save
        // and not from a new school's start amount.
        info.IncreaseMoney(12345);
        int saved = Play.Stage.TimeManager.EncodeTime();
        long money = info.Money;
        Play.Handle.OnSaveClick();
        // This increase comes after the save and must not come back when slot 1 is continued.
        info.IncreaseMoney(54321);
        // A second menu click resumes play so Days can run.
        Play.Handle.OnMenuClick();
        Play.Days(2);
        int later = Play.Stage.TimeManager.EncodeTime();
        Play.OpenMenu();
        Play.Handle.OnExitClick();

        StartManager.Instance.OnStartClick();
        Assert.Equal(Date(saved), Text(Play.Row(1), 1));
        Assert.Equal(Date(later), Text(StartManager.Instance.SaveControl.AutoPanel.transform, 2));
        Play.Click(Play.Row(1).GetChild(3));
        Assert.True(Play.Game.StagePanel.activeSelf);
        Assert.Equal(saved, Play.Stage.TimeManager.EncodeTime());
        // The test reads info, the SchoolInfo taken before the save, so it expects loading to
        // refill that same object.
        Assert.Equal(money, info.Money);
        Assert.Equal("三中高中", Play.Stage.ShowControl.NameText.text);
        Assert.Equal((saved % 100).ToString(), Play.Stage.ShowControl.DayText.text);
        Assert.Equal(StageState.Work, Play.Stage.State);

        Play.Handle.OnExitClick();
        StartManager.Instance.OnStartClick();
        Play.Click(StartManager.Instance.SaveControl.AutoPanel.transform.GetChild(3));
        Assert.Equal(later, Play.Stage.TimeManager.EncodeTime());
        // The autosave is continued as slot 1's game.
        Assert.Equal(1, Play.Game.DataManager.GetIdent());
        Assert.Equal(StageState.Work, Play.Stage.State);
    }
}
