/*
 * Runs the built player as a separate process for each Play call and checks the printed screens of
 * the main screen's pages: daily award, network-time award, logo, menu, info bar, support page,
 * shop, deck editor and level select. Several tests reuse one save folder across runs, so a later
 * run sees money or decks an earlier run wrote, or a test edits PlayerData between runs. The
 * network award tests start a loopback TCP listener that answers as an HTTP time server, and pass
 * its address to the player through the NET_TIME_URL environment variable.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>The pages and awards of the main screen, through the player as its own process.</summary>
public class MainMenuTests
{
    /// <summary>
    /// A null save gets a new temp folder, and the seed is always 1. The returned array holds one
    /// entry for each "screen" command, in order, so s[i] is the screen printed by the i-th
    /// "screen" in the script.
    /// </summary>
    static string[] Play(string commands, string save = null, IDictionary<string, string> env = null) =>
        PlayerRun.Screens(PlayerRun.Run(save ?? PlayerRun.NewSave(), "click BtnOk; " + commands, 1, env));

    /// <summary>
    /// Only whole lines that equal the text after trimming count, so "GoodsItem" counts the nodes
    /// named exactly that and not lines such as "GoodsItem[0]/BtnBuy".
    /// </summary>
    static int Count(string screen, string line) => screen.Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void DayAwardPaysOnceADayByTheDeviceDate()
    {
        var save = PlayerRun.NewSave();
        // Both claims run in one player run on the same save: the first screen shows the award,
        // and the second, after the message box is closed, shows the refusal.
        var s = Play("click BtnDayAward; screen; click MsgFixedWidth/BtnOk; click BtnDayAward; screen", save);
        var award = Regex.Match(s[0], "获得(\\d\\d-\\d\\d-\\d\\d)每日福利 (\\d+) 个球球币");
        Assert.True(award.Success, s[0]);
        // The date in the message is compared with the test machine's local date in the same
        // yy-MM-dd form.
        Assert.Equal(System.DateTime.Now.ToString("yy-MM-dd"), award.Groups[1].Value);
        Assert.Contains(award.Groups[2].Value, new[] { "28", "39", "58", "66", "68", "77", "78", "88", "98", "99", "188", "388" });
        Assert.Contains("每日只能领取一次，请明天再来。", s[1]);
        var shop = Play("click BtnShop; screen", save)[0];
        // A second run on the same save shows the award in the shop. A new save starts at 300 (see
        // the loss test too), so an award of 88 shows Money "388".
        Assert.Contains($"Money \"{300 + int.Parse(award.Groups[2].Value)}\"", shop);
    }

    /// <summary>A time server on this machine: answers each request with that Date after a delay.</summary>
    static int TimeServer(string date, int delayMs)
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint after
        // Start and returned.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // A background thread, so it does not keep the test process alive once the tests end.
        new Thread(() =>
        {
            // Connections are served one at a time, forever. "using var" closes each client at the
            // end of its pass.
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                // The request is read once, up to 4096 bytes, and its content is ignored. Every
                // request gets the same answer.
                stream.Read(new byte[4096], 0, 4096);
                // The delay holds the player in its waiting state long enough for a screen or a
                // cancel to come first.
                Thread.Sleep(delayMs);
                var answer = $"HTTP/1.1 200 OK\r\nDate: {date}\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                // A write error is swallowed because the player may already have dropped the
                // connection, for example after a cancel.
                try { stream.Write(Encoding.ASCII.GetBytes(answer)); } catch (IOException) { }
            }
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static Dictionary<string, string> Url(int port) => new Dictionary<string, string> { ["NET_TIME_URL"] = $"http://127.0.0.1:{port}/" };

    [Fact]
    public void NetworkDayAwardFollowsTheTimeServersDate()
    {
        // A 300 ms answer delay: the first screen, taken at once, still shows the waiting box. The
        // one after "wait 2" shows the award dated from the Date header, 30-01-02, not from the
        // machine clock.
        var env = Url(TimeServer("Wed, 02 Jan 2030 04:00:00 GMT", 300));
        var s = Play("click BtnDayAwardTest; screen; wait 2; screen", null, env);
        Assert.Contains("联网获取时间中。。。", s[0]);
        Assert.Contains("BtnCancel", s[0]);
        Assert.Contains("获得30-01-02每日福利", s[1]);
    }

    [Fact]
    public void NetworkDayAwardCancelledOrUnansweredPaysNothing()
    {
        var save = PlayerRun.NewSave();
        // A 1500 ms delay with an immediate cancel. By the end of "wait 3" the answer has arrived,
        // yet no award shows and the saved money stays at 300.
        var env = Url(TimeServer("Wed, 02 Jan 2030 04:00:00 GMT", 1500));
        var s = Play("click BtnDayAwardTest; click MsgFixedWidth/BtnCancel; wait 3; screen", save, env);
        Assert.DoesNotContain("每日福利", s[0]);
        Assert.DoesNotContain("联网获取时间中", s[0]);
        Assert.Contains("\"money\": 300", File.ReadAllText(Path.Combine(save, "Save", "PlayerData")));

        // Starting and then stopping a listener yields a loopback port with nothing listening, so
        // the player's request finds no server.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        s = Play("click BtnDayAwardTest; wait 2; screen", save, Url(port));
        Assert.Contains("网络连接超时。", s[0]);
        Assert.DoesNotContain("每日福利", s[0]);
    }

    [Fact]
    public void LogoHeldASecondPlaysTheEndMusicAndToasts()
    {
        // A plain click changes nothing. "press Logo 1" holds the logo for one second, and only
        // that switches the music to End and shows the toast.
        var s = Play("click Logo; screen; press Logo 1; screen");
        Assert.Contains("music: Main", s[0]);
        Assert.DoesNotContain("老板放碟", s[0]);
        Assert.Contains("music: End", s[1]);
        Assert.Contains("MsgOnlyText \"老板放碟\"", s[1]);
    }

    [Fact]
    public void MenuOpensTextsAsksBeforeQuittingAndRestoresTheInfoBarAndTime()
    {
        // Each text box is closed with its BtnOk before the next menu button, so every screen
        // shows one title. ToQuit's confirm is cancelled, and UIMenu/Close then leaves the main
        // screen with its info bar.
        var s = Play("click BtnSet; screen; click BtnRule; screen; click MsgFullWidthScroll/BtnOk; click BtnMaker; screen; "
            + "click MsgFullWidthScroll/BtnOk; click BtnNoob; screen; click MsgFullWidthScroll/BtnOk; click ToQuit; screen; "
            + "click MsgFixedWidth/BtnCancel; click UIMenu/Close; screen");
        Assert.Contains("UIMenu", s[0]);
        // The end-battle button shows only in a fight; compare MenuEndsABattleOnlyInAFight.
        Assert.DoesNotContain("BtnEnd", s[0]);
        Assert.Contains("Title \"规则\"", s[1]);
        Assert.Contains("Title \"制作人员\"", s[2]);
        Assert.Contains("Title \"新手教程\"", s[3]);
        Assert.Contains("MsgText \"即将关闭\"", s[4]);
        Assert.DoesNotContain("UIMenu", s[5]);
        Assert.Contains("TextCall", s[5]);

        // In a fight, without the info bar: Escape opens the menu with it and stops time; closing
        // puts both back.
        s = Play("press Logo 1; click BtnField; click MsgFixedWidth/BtnCancel; click BtnPlay; key Escape; wait 5; screen; key Escape; wait 5; screen");
        Assert.Contains("UIMenu", s[0]);
        Assert.Contains("TextCall", s[0]);
        Assert.Contains("老板放碟", s[0]);
        Assert.DoesNotContain("UIMenu", s[1]);
        Assert.DoesNotContain("TextCall", s[1]);
        Assert.DoesNotContain("老板放碟", s[1]);

        // Run is used directly to see the raw output. Confirming quit ends the player before the
        // "screen" command, so no screen marker is printed.
        var output = PlayerRun.Run(PlayerRun.NewSave(), "click BtnOk; click BtnSet; click ToQuit; click MsgFixedWidth/BtnOk; screen");
        Assert.Contains("(quit)", output);
        Assert.DoesNotContain("--- screen ---", output);
    }

    [Fact]
    public void MenuEndsABattleOnlyInAFight()
    {
        // BtnEnd asks for a confirm first, and only its BtnOk leaves the fight for the main screen
        // with the main music.
        var s = Play("click BtnField; click MsgFixedWidth/BtnCancel; click BtnPlay; click BtnMenu; screen; "
            + "click BtnEnd; screen; click MsgFixedWidth/BtnOk; wait 1; screen");
        Assert.Contains("BtnEnd", s[0]);
        Assert.Contains("MsgText \"溜了溜了？\"", s[1]);
        Assert.Contains("UIMain", s[2]);
        Assert.DoesNotContain("UICardGame", s[2]);
        Assert.DoesNotContain("UIMenu", s[2]);
        Assert.Contains("music: Main", s[2]);
    }

    [Fact]
    public void InfoBarCopiesTheGroupNumberAndOpensTheVersionLog()
    {
        var s = Play("click TextCall; click TextVersion; screen");
        // TextCall puts the number on the clipboard, which the player prints as a "clipboard:"
        // line.
        Assert.Contains("clipboard: 123456789", s[0]);
        Assert.Contains("Title \"版本日志\"", s[0]);
    }

    [Fact]
    public void SupportPageSwitchesQrCopiesAndReturns()
    {
        // The QR image starts on red and follows each button; BtnCopy puts the number on the
        // clipboard. UiSupport/BtnBack closes the page back to UIMain.
        var s = Play("click BtnSupport; screen; click BtnZFB; screen; click BtnWX; screen; click BtnRedCode; click BtnCopy; screen; click UiSupport/BtnBack; screen");
        Assert.Contains("ImgQR [red]", s[0]);
        Assert.Contains("ImgQR [zfb]", s[1]);
        Assert.Contains("ImgQR [wx]", s[2]);
        Assert.Contains("ImgQR [red]", s[3]);
        Assert.Contains("clipboard: 123456789", s[3]);
        Assert.DoesNotContain("UiSupport", s[4]);
        Assert.Contains("UIMain", s[4]);
    }

    [Fact]
    public void ShopPagesBuysAndRefusesWhatMoneyCannotPay()
    {
        // Nine goods at four a page make three pages. Buying the 600 good on page 3 with 300 is
        // refused; back on page 2, the 260 good leaves 300 − 260 = 40.
        var s = Play("click BtnShop; screen; click UIShop/BtnLeft; click UIShop/BtnRight; click UIShop/BtnRight; click UIShop/BtnRight; screen; "
            + "click GoodsItem[0]/BtnBuy; screen; click UIShop/BtnLeft; click GoodsItem[1]/BtnBuy; screen");
        Assert.Contains("PageNum \"1/3\"", s[0]);
        Assert.Equal(4, Count(s[0], "GoodsItem"));
        Assert.Contains("Money \"300\"", s[0]);
        // The last page holds the ninth good alone.
        Assert.Contains("PageNum \"3/3\"", s[1]);
        Assert.Equal(1, Count(s[1], "GoodsItem"));
        Assert.Contains("Name \"代理商\"", s[1]);
        // 600 is more than 300: nothing changes.
        Assert.Contains("Money \"300\"", s[2]);
        Assert.Contains("Have \"0\"", s[2]);
        // Back on page 2, its second good costs 260.
        Assert.Contains("PageNum \"2/3\"", s[3]);
        Assert.Contains("Money \"40\"", s[3]);
        Assert.Contains("Have \"1\"", s[3]);
    }

    [Fact]
    public void DecksAreCountedSelectedCreatedRenamedRemovedAndEdited()
    {
        var save = PlayerRun.NewSave();
        // One save throughout. Four subs after one add drive the selected card's count to zero.
        // Two creates follow one typed name, and an empty name is given to the second rename. The
        // last edit is on GroupItem[2], and three removes are tried against three decks.
        var s = Play("click BtnSetGroup; screen; click GroupInfoItem[1]/Have/Select; click GroupInfoItem[1]/Have/Add; "
            + "click GroupInfoItem[1]/Have/Sub; click GroupInfoItem[1]/Have/Sub; click GroupInfoItem[1]/Have/Sub; click GroupInfoItem[1]/Have/Sub; screen; "
            + "type InputName 快攻; click BtnCreate; click BtnCreate; screen; "
            + "type InputName 改名; click BtnRename; type InputName \"\"; click BtnRename; screen; "
            + "click GroupItem[2]; click GroupInfoItem[0]/Have/Add; screen; click BtnRemore; click BtnRemore; click BtnRemore; screen", save);
        Assert.Contains("Name \"初始卡组\"", s[0]);
        Assert.Contains("PoolNum \"18\"", s[0]);
        Assert.Contains("Value \"2/2\"", s[0]);
        // Add stops at the owned count, sub at zero; the power text follows the selected card.
        Assert.Contains("PowerText \"日常骗氪：25%概率随机夺取对方一张手牌。\"", s[1]);
        Assert.Contains("Value \"0/2\"", s[1]);
        Assert.Contains("PoolNum \"16\"", s[1]);
        // Created after the selected deck: the typed name, then the default name by index.
        var names = Regex.Matches(s[2], "GroupItem\\n(?:\\s+Select\\n)?\\s+Name \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "初始卡组", "快攻", "快攻" }, names);
        names = Regex.Matches(s[3], "GroupItem\\n(?:\\s+Select\\n)?\\s+Name \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        // The rename with an empty name leaves the third deck named 改名.
        Assert.Equal(new[] { "初始卡组", "快攻", "改名" }, names);
        // After selecting the third deck, one add on the first card gives 1 of 3 owned.
        Assert.Contains("Value \"1/3\"", s[4]);
        // Removing never takes the last deck.
        Assert.Equal(1, Count(s[5], "GroupItem"));
        Assert.DoesNotContain("Name \"改名\"", s[5]);
    }

    [Fact]
    public void LevelSelectShowsTheLevelOffersTheTutorialAndPlays()
    {
        var save = PlayerRun.NewSave();
        // With winCount 0 the first BtnField offers the tutorial, and its OK opens it.
        // LevelItem[1] shows the second level's numbers, and BtnPlay enters its fight with the
        // Fight music.
        var s = Play("click BtnField; screen; click MsgFixedWidth/BtnOk; screen; click MsgFullWidthScroll/BtnOk; "
            + "click LevelItem[1]/Select; screen; click BtnPlay; wait 1; screen", save);
        Assert.Contains("要看新手教程吗", s[0]);
        Assert.Contains("EnemyTips \"对手只会一些简单的骗氪手段", s[0]);
        Assert.Contains("Title \"新手教程\"", s[1]);
        Assert.Contains("LoseNum \"12\"", s[2]);
        Assert.Contains("Prize \"300\"", s[2]);
        Assert.Contains("EnemyPoolNum \"14\"", s[2]);
        Assert.Contains("Icon [level2]", s[2]);
        Assert.Contains("Name \"运营之战\"", s[3]);
        Assert.Contains("PoolNum \"14\"", s[3]);
        Assert.Contains("BtnReady", s[3]);
        Assert.Contains("music: Fight", s[3]);

        // After a first win the offer stops.
        var data = Path.Combine(save, "Save", "PlayerData");
        // PlayerData is edited between runs to fake a first win, so the next run reads winCount 1.
        File.WriteAllText(data, File.ReadAllText(data).Replace("\"winCount\": 0", "\"winCount\": 1"));
        s = Play("click BtnField; screen", save);
        Assert.DoesNotContain("要看新手教程吗", s[0]);
    }
}
