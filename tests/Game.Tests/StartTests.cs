/*
 * Tests run the player on one save folder reused across runs, so each run sees what earlier runs
 * saved, then check screen dumps and save files for text.
 */
using System.IO;
using Xunit;

/// <summary>The start and the saves, through the player as its own process.</summary>
public class StartTests
{
    [Fact]
    public void StartShowsMainInfoBarVersionLogOnceAndMainMusic()
    {
        var save = PlayerRun.NewSave();
        var first = PlayerRun.Screen(PlayerRun.Run(save, "screen"));
        Assert.Contains("BtnShop", first);
        Assert.Contains("TextVersion \"1.0\"", first);
        Assert.Contains("TextCall \"123456789\"", first);
        Assert.Contains("Title \"版本日志\"", first);
        Assert.Contains("music: Main", first);

        // In one run, BtnOk clicked after the first screen closes the version log.
        var closed = PlayerRun.Screen(PlayerRun.Run(save, "screen; click BtnOk; screen"));
        Assert.DoesNotContain("版本日志", closed);
        // The version seen is saved: the next start opens no version log.
        var again = PlayerRun.Screen(PlayerRun.Run(save, "screen"));
        Assert.DoesNotContain("版本日志", again);
        Assert.Contains("UIMain", again);
    }

    [Fact]
    public void MoneySpentIsSavedAndReadBackAtTheNextStart()
    {
        var save = PlayerRun.NewSave();
        // BtnOk first closes the version log that a fresh save shows, as the test above finds.
        PlayerRun.Run(save, "click BtnOk; click BtnShop; click GoodsItem[0]/BtnBuy");
        Assert.Contains("\"money\": 250", File.ReadAllText(Path.Combine(save, "Save", "PlayerData")));
        Assert.Contains("\"1\": 4", File.ReadAllText(Path.Combine(save, "Save", "HoldCard")));

        // A new run must read the money back from the save file.
        var shop = PlayerRun.Screen(PlayerRun.Run(save, "click BtnShop; screen"));
        Assert.Contains("Money \"250\"", shop);
    }
}
