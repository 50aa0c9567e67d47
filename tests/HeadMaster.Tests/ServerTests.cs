using System;
using System.IO;
using System.Linq;
using System.Threading;
using HeadMaster.Base;
using HeadMaster.Conf;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
    private static readonly string[] Level1Sponsors = { "晨曦小组", "青禾工作室", "远山团队" };

    // Steps frames until the server's answer has been taken in.
    private static void Await(Func<bool> done)
    {
        // At most 1000 rounds of a 10 ms sleep and one frame, so a missing answer fails after a
        // little over ten seconds rather than hanging.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Thread.Sleep(10);
            Play.Frames(1);
        }
        // done() is checked once more after the loop, so an answer that lands in the last round
        // still passes.
        Assert.True(done(), "no answer from the server");
    }

    // The game asked the server for this address (the request line names it whole, through the proxy).
    private static void Asked(string url)
    {
        // Server's output handler adds lines under a lock on this same list, so this read cannot
        // overlap a write.
        lock (Server.Requests)
        {
            Assert.Contains(Server.Requests, line => line.StartsWith("GET " + url));
        }
    }

    // The ad button pays a server-named sponsor once a month; on 3/1 the fixed sponsor pays its level's sum.
    [Fact]
    public void SponsorsPayThroughAdButtonAndFixedSponsor()
    {
        Play.Start();
        Play.NewSchool("四中");
        // RandomSponsor keeps answering "示例团队" until the server's names arrive, so this waits for
        // the sponsor list to load.
        Await(() => Play.Game.RandomSponsor(1) != "示例团队");
        Play.Settle(9);
        var info = Play.Stage.SchoolInfo;
        SchoolSponsor conf = ConfManager.Instance.SchoolSponsors[info.Level][1];
        // The expected money is fixed before the click, so the assert below proves the sum is paid
        // when the button is pressed.
        long money = info.Money + conf.money;
        SponsorControl sponsor = Play.Handle.SponsorControl;
        Play.Handle.OnAddClick();
        // The prompt is conf.prompt filled with one of the server's names and the sum written by
        // ValueToCStr; these are the names StartTests expects from RandomSponsor(1).
        Assert.Contains(sponsor.ContentText.text, Level1Sponsors.Select(name => string.Format(conf.prompt, name, CommonTool.ValueToCStr(conf.money))));
        Assert.Equal(money, info.Money);
        Assert.Equal(StageState.Special, Play.Stage.State);
        Play.Click(sponsor.MiddleButton.transform);
        Assert.True(!sponsor.gameObject.activeSelf && Play.Stage.State == StageState.Work);

        // A second press in the same month gives the DisableSponsor prompt and pays nothing, but
        // the button stays enabled.
        Play.Handle.OnAddClick();
        Assert.Equal(ConfManager.Instance.PromptKeys["DisableSponsor"], sponsor.ContentText.text);
        Assert.Equal(money, info.Money);
        Play.Click(sponsor.MiddleButton.transform);
        Assert.True(Play.Handle.AddButton.enabled);

        // Setting the clock to 2/2/28 makes the next day 3/1; the loop answers every popup for up
        // to 2000 frames until the school-funds popup opens.
        Play.Stage.TimeManager.Init(2, 2, 28);
        var popup = Play.Stage.PopupPanel.GetComponent<PopupControl>();
        for (int i = 0; !(Play.Stage.PopupPanel.activeSelf && popup.TitleText.text == "办学经费"); i++)
        {
            Assert.True(i < 2000, "no fixed sponsor by " + Play.Stage.TimeManager.EncodeTime());
            Play.Answer();
            Play.Frames(1);
        }
        int sum = ConfManager.Instance.SchoolLevels[info.Level].fixed_sponsor;
        Assert.EndsWith("1-2学年上级拨付办学经费" + sum + "。", popup.ContentText.text);
        // Money is read again here because the popups answered on the way may have changed it;
        // only this click's effect is measured.
        money = info.Money;
        Play.Click(popup.MiddleButton.transform);
        Assert.Equal(money + sum, info.Money);
    }

    // A manual save reports the score: its place reaches the ticker, and the ranking lists the reports,
    // best first; with the server down the ranking shows "--" and its prompt.
    [Fact]
    public void SaveReportsScoreAndRankingListsIt()
    {
        Play.Start();
        RankControl rank = Play.Handle.RankControl;
        Server.Down();
        try
        {
            Play.NewSchool("五中");
            Play.OpenMenu();
            Play.Handle.OnRankClick();
            Await(() => rank.RankText.text != "");
            Assert.Equal("当前排名：--", rank.RankText.text);
            Assert.True(rank.PromptText.gameObject.activeSelf && !rank.ListControl.gameObject.activeSelf);
            rank.OnCloseClick();
        }
        finally
        {
            Server.Up();
        }
        Text ticker = Play.Stage.ShowControl.PromptObj.GetComponent<Text>();
        Play.Handle.OnSaveClick();
        Await(() => ticker.text == "五中高中排名第1，超过了0所学校！");
        // The query starts with plat_id and then game_id, and the trailing "&" requires more
        // parameters to follow.
        Asked(GameConfig.SaveUrl + "?plat_id=" + GameConfig.PlatID + "&game_id=" + GameConfig.GameID + "&");
        Play.Handle.OnExitClick();

        Play.NewSchool("六中", 2);
        Play.OpenMenu();
        var info = Play.Stage.SchoolInfo;
        info.IncreaseRepute(300);
        // The expected row is rank, the name with its suffix, the level name, the score and the
        // start date; the score is taken before saving, after the repute boost that puts this
        // school ahead of 五中.
        string[] row = { "1", "六中高中", ConfManager.Instance.SchoolLevels[info.Level].name, info.CalcScore().ToString(), "1-7-1" };
        Play.Handle.OnSaveClick();
        Await(() => ticker.text == "六中高中排名第1，超过了1所学校！");
        Play.Handle.OnRankClick();
        Await(() => rank.RankText.text == "当前排名：1");
        Asked(GameConfig.RankUrl + "?plat_id=" + GameConfig.PlatID + "&game_id=" + GameConfig.GameID + "&");
        Assert.Equal(row, Enumerable.Range(0, 5).Select(n => Play.Cell(rank.ListControl, 0, n)));
        Assert.Equal(new[] { "2", "五中高中" }, new[] { Play.Cell(rank.ListControl, 1, 0), Play.Cell(rank.ListControl, 1, 1) });
        Assert.True(rank.ListControl.gameObject.activeSelf && !rank.PromptText.gameObject.activeSelf);
    }

    // The version screen shows the server's version; before it is known the update button only prompts,
    // once a newer one is known it opens the download page.
    [Fact]
    public void VersionShowsServerVersionAndOpensUpdate()
    {
        Play.Start();
        Play.NewSchool("七中");
        Play.OpenMenu();
        Play.Handle.OnVersionClick();
        VersionControl version = Play.Handle.VersionControl;
        Assert.Equal("1.0.0", version.NowText.text);
        version.OnUpdateClick();
        Assert.True(version.PromptText.gameObject.activeSelf);

        Await(() => version.NewText.text != "1.0.0");
        Assert.Equal("9.0.0", version.NewText.text);
        // The space after the URL requires a request target with no query string.
        Asked(GameConfig.VersionUrl + " ");
        // Console.Out is swapped to capture the OpenURL line, and the finally restores it so later
        // output is not lost.
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            version.OnUpdateClick();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("OpenURL: http://update.example:8080/game/download.html", log.ToString().Trim());
        version.OnCloseClick();
        Assert.True(Play.Handle.MenuPanel.activeSelf);
    }
}
