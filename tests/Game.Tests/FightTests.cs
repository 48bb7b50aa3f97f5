using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The fight and its result, through the player as its own process.</summary>
public class FightTests
{
    /// <summary>A save whose deck holds low cards: 新手村, 萌新, 预约页, 换皮页游, 服务器.</summary>
    static string DeckSave()
    {
        var save = PlayerRun.NewSave();
        Directory.CreateDirectory(Path.Combine(save, "Save"));
        const string cards = "{ \"1\": 4, \"16\": 4, \"9\": 3, \"2\": 3, \"6\": 2 }";
        File.WriteAllText(Path.Combine(save, "Save", "HoldCard"), cards);
        File.WriteAllText(Path.Combine(save, "Save", "CardGroup"), "[{ \"name\": \"测试\", \"num\": 16, \"group\": " + cards + " }]");
        File.WriteAllText(Path.Combine(save, "Save", "PlayerData"), "{ \"money\": 300, \"lastVersion\": \"1.0\", \"winCount\": 1 }");
        return save;
    }

    static string[] Hand(string screen) =>
        Regex.Matches(screen, "\\n {10}Card\\n(?: {12}.*\\n)*? {12}Name \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

    static string[] MyFighters(string screen) =>
        Regex.Match(screen, "New Game Object.*\\n(?:      Fighter.*\\n)*    New Game Object.*\\n((?:      Fighter.*\\n)*)").Groups[1].Value
            .Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();

    [Fact]
    public void OpeningTurnsCallsAndFighterControls()
    {
        var s = PlayerRun.Screens(PlayerRun.Run(DeckSave(), "click BtnField; click BtnPlay; wait 1; screen; "
            + "drag CardBar/Card[1] BtnThrow; click CardBar/Card[2]; click BtnGoPool; wait 1; click BtnReady; wait 6; screen; "
            + "click CardBar/Card[0]; click CardBar/Card[2]; click BtnCall; wait 2; click CardBar/Card[0]; click BtnCall; wait 1; screen; "
            + "click \"New Game Object[1]/Fighter[0]\"; click BtnRight; wait 1; screen; click \"New Game Object[1]/Fighter[0]\"; click BtnLeft; wait 1; screen; "
            + "click BtnOver; wait 15; screen; "
            + "click \"New Game Object[1]/Fighter[1]\"; click \"New Game Object[0]/Fighter[0]\"; click BtnDefend; wait 2; "
            + "click \"New Game Object[1]/Fighter[0]\"; screen; click BtnPower[1]; wait 3; screen", 7));
        // The opening hand, with ready still to press.
        Assert.Equal(new[] { "预约页", "新手村", "服务器", "新手村" }, Hand(s[0]));
        Assert.Contains("Msg \"请决定初始手牌并按下准备完毕\"", s[0]);
        Assert.Contains("BtnReady", s[0]);
        // A card dragged onto throw is dead (level 1), one sent back to the deck; both ready, and
        // with fewer cards in hand the player starts (and draws).
        Assert.Equal(new[] { "预约页", "服务器", "萌新" }, Hand(s[1]));
        Assert.DoesNotContain("BtnReady", s[1]);
        Assert.Contains("BtnOver", s[1]);
        // Called: level 1 and level 0 come as fighters; level 2 is refused at field level 1.
        Assert.Equal(new[] { "Fighter x=-0.75 [card9]", "Fighter x=0.75 [card16]" }, MyFighters(s[2]));
        Assert.Equal(2, Regex.Matches(s[2], "FighterTag \"召唤\"").Count);
        Assert.Contains("Msg \"需要支配力大于总强度，请舍弃一些斗牌\"", s[2]);
        Assert.Equal(new[] { "服务器" }, Hand(s[2]));
        // A called fighter moves for free: right past the other, then back left.
        Assert.Equal(new[] { "Fighter x=0.75 [card9]", "Fighter x=-0.75 [card16]" }, MyFighters(s[3]));
        Assert.Equal(MyFighters(s[2]), MyFighters(s[4]));
        // The AI's turn: it calls its own fighters; the player's fighters act on the next turn.
        Assert.Matches("New Game Object x=0\\n      Fighter x=", s[5]);
        Assert.Equal(2, Regex.Matches(s[5], "FighterTag \"行动\"").Count);
        // Fighter controls: powers, defend, leave, move, and targets for the attack.
        foreach (var control in new[] { "BtnPower \"预约\"", "BtnPower \"蚊子腿\"", "BtnDefend", "BtnDie", "BtnLeft", "BtnRight", "SelectTarget" })
            Assert.Contains(control, s[6]);
        Assert.Contains("PublicMsg \"点击<b>进攻</b>目标\"", s[6]);
        // Defend, though an enemy was clicked while the popup was open, goes to the popup's fighter.
        Assert.Contains("FighterTag \"防御\"", s[6]);
        // 蚊子腿: the dead card goes to the enemy deck.
        Assert.Contains("PoolNum \"8\"", s[7].Substring(0, s[7].IndexOf("PublicMsg")));
        Assert.DoesNotContain("BtnDefend", s[7]);
    }

    [Fact]
    public void TheAiSendsItsStrongestFighterAtAFaceDownOne()
    {
        var s = PlayerRun.Screens(PlayerRun.Run(DeckSave(), "click BtnField; click BtnPlay; wait 1; click BtnReady; wait 6; "
            + "click CardBar/Card[0]; click CardBar/Card[1]; click CardBar/Card[2]; click BtnCall; wait 1; "
            + "drag CardBar/Card[0] BtnThrow; wait 1; click BtnGet; click BtnCallEx; wait 1; screen; "
            + "click BtnOver; wait 15; click BtnOver; wait 15; screen", 3));
        Assert.Contains("FighterTag \"虚空\"", s[0]);
        // Its 萌新 (Atk 2, not a 新手村 of Atk 1) hits the face-down fighter, which only turns up
        // and strikes nothing back, so that 萌新 still stands after the AI's turn.
        Assert.Matches("New Game Object x=0\\n      Fighter x=-2 \\[card16\\]", s[1]);
    }

    /// <summary>Every round: call what can come, attack with each fighter, end the turn.</summary>
    static string Rounds(int count, bool fight)
    {
        var sb = new StringBuilder("click BtnOk; click BtnField; click MsgFixedWidth/BtnCancel; click BtnPlay; wait 1; click BtnReady; wait 6; ");
        for (int r = 0; r < count; r++)
        {
            if (fight)
            {
                for (int i = 0; i < 5; i++) sb.Append($"click CardBar/Card[{i}]; ");
                sb.Append("click BtnCall; wait 1; ");
                for (int i = 0; i < 5; i++) sb.Append($"click \"New Game Object[1]/Fighter[{i}]\"; click SelectTarget[0]; wait 2; ");
            }
            sb.Append("click BtnOver; wait 15; ");
        }
        return sb.Append("screen").ToString();
    }

    [Fact]
    public void AWinPaysThePrizeCountsAWinAndReturnsToMain()
    {
        var save = PlayerRun.NewSave();
        var s = PlayerRun.Screens(PlayerRun.Run(save, Rounds(10, true) + "; click UIWinner/BtnBack; wait 1; screen; click BtnField; screen"));
        var win = Regex.Match(s[0], "    UIWinner\\n(.*\\n)*?      Win\\n        Info \"(君临天下|乱世英雄|克敌制胜)\"\\n        MoneyValue \"100\"");
        Assert.True(win.Success, s[0]);
        Assert.DoesNotContain("Lose", s[0].Substring(s[0].IndexOf("UIWinner")));
        Assert.Contains("music: Win", s[0]);
        var data = File.ReadAllText(Path.Combine(save, "Save", "PlayerData"));
        Assert.Contains("\"money\": 400", data);
        Assert.Contains("\"winCount\": 1", data);
        Assert.Contains("UIMain", s[1]);
        Assert.DoesNotContain("UICardGame", s[1]);
        Assert.Contains("music: Main", s[1]);
        Assert.DoesNotContain("要看新手教程吗", s[2]);
    }

    [Fact]
    public void ALossShowsItsTextAndPaysNothing()
    {
        var save = PlayerRun.NewSave();
        var s = PlayerRun.Screens(PlayerRun.Run(save, Rounds(4, false).Replace("click BtnPlay", "click LevelItem[2]/Select; click BtnPlay"), 23));
        Assert.Matches("      Lose\\n        Info \"(大势已去|天下大乱|死而后已)\"", s[0]);
        Assert.Contains("music: Lose", s[0]);
        // Lost in the AI's turn: its step watchdog is stopped too, so no error box comes later.
        Assert.DoesNotContain("猪猪异常", s[0]);
        var data = File.ReadAllText(Path.Combine(save, "Save", "PlayerData"));
        Assert.Contains("\"money\": 300", data);
        Assert.Contains("\"winCount\": 0", data);
    }
}
