/*
 * Checks that UserData keeps player progress in the per-test PlayerPrefs file set up by SceneTest,
 * so each test starts with no saved values. Tests that call Restart between writing and reading
 * require the values to come back from the saved file, not only from memory.
 */
using UnityEngine;
using Xunit;

public class UserDataTests : SceneTest
{
    /// <summary>A new run of the program reads the saved file again.</summary>
    static void Restart() { PlayerPrefs.FilePath = PlayerPrefs.FilePath; }

    [Fact]
    public void CoinsAndStarsAreKeptAcrossARestart()
    {
        UserData.SetUserCoin(50);
        UserData.AddUserCoin(-70);
        UserData.SetUserStar(4);
        UserData.AddUserStar(2);
        // Coins go 50, then 50 - 70 = -20, and the asserts below still expect -20 after this call,
        // so an add with false leaves the kept total unchanged. Stars go 4 + 2 = 6.
        UserData.AddUserCoin(5, false);
        Restart();
        Assert.Equal(-20, UserData.GetUserCoin());
        Assert.Equal(6, UserData.GetUserStar());
    }

    [Fact]
    public void TotalStarsAreNinePerStagePerStageCount()
    {
        // The expected total works out to 9 * 3 * 3 = 81.
        Assert.Equal(9 * 3 * 3, UserData.GetUserAllStar());
    }

    [Fact]
    public void StarsAreKeptPerLevel()
    {
        UserData.SetPassLevelStar(1002, 3);
        Assert.Equal(3, UserData.GetPassLevelStar(1002));
        // A level with no stars set reads as 0.
        Assert.Equal(0, UserData.GetPassLevelStar(1003));
    }

    [Fact]
    public void PlayCountsAndTheirSnapshots()
    {
        UserData.AddJoinLevelNum(1004);
        UserData.AddJoinLevelNum(1004);
        // Each snapshot keeps the play count at the moment it is taken: 2 here, and 3 at the later
        // full-star snapshot after the third play.
        UserData.SetFirstPassJoinNum(1004);
        UserData.AddJoinLevelNum(1004);
        UserData.SetFirstGetFullStarJoinNum(1004);
        Restart();
        Assert.Equal(3, UserData.GetJoinLevelNum(1004));
        Assert.Equal(2, UserData.GetFirstPassJoinNum(1004));
        Assert.Equal(3, UserData.GetFirstGetFullStarJoinNum(1004));
        Assert.Equal(0, UserData.GetJoinLevelNum(1005));
    }

    [Fact]
    public void MaxLevelAndLastPlayedLevel()
    {
        // With an empty prefs file these defaults are 1001 and 0.
        Assert.Equal(1001, UserData.GetLastPlayId());
        Assert.Equal(0, UserData.GetMaxPassLevelName());
        UserData.SetLastPlayId(1007);
        UserData.SetMaxPassLevelName(1006);
        Assert.Equal(1007, UserData.GetLastPlayId());
        Assert.Equal(1006, UserData.GetMaxPassLevelName());
    }

    [Fact]
    public void NextPlayableLevelAndItsStage()
    {
        Assert.Equal("1001", UserData.GetCanplayLevel().key);
        UserData.SetPassLevelStar(1001, 1);
        // Passing a level moves the next playable key one past it, even from a last-played level
        // far ahead.
        Assert.Equal("1002", UserData.GetCanplayLevel().key);
        UserData.SetLastPlayId(1015);
        Assert.Equal("1015", UserData.GetCanplayLevel().key);
        UserData.SetPassLevelStar(1015, 2);
        Assert.Equal("1016", UserData.GetCanplayLevel().key);
        Assert.Equal(1, UserData.GetCanPlayStageIndex());
        // The level after the last one is reserved, so the last one stays.
        UserData.SetLastPlayId(1030);
        UserData.SetPassLevelStar(1030, 3);
        Assert.Equal("1030", UserData.GetCanplayLevel().key);
        Assert.Equal(2, UserData.GetCanPlayStageIndex());
    }

    [Fact]
    public void BackgroundSkinIsTwoUntilSet()
    {
        // An empty prefs file reads as skin 2.
        Assert.Equal(2, UserData.GetBackGroundSkin());
        UserData.SetBackGroundSkin(5);
        Restart();
        Assert.Equal(5, UserData.GetBackGroundSkin());
    }

    [Fact]
    public void OneTimeFlagIsSetOnce()
    {
        // The flag reads false until set and stays true after a restart.
        Assert.False(UserData.IsOnceConfigFinish("HintFingerName"));
        UserData.SetOnceConfigFinish("HintFingerName");
        Restart();
        Assert.True(UserData.IsOnceConfigFinish("HintFingerName"));
    }
}
