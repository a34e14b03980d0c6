/*
 * Most tests start a fresh game on a temporary prefs file, send player commands through Do and
 * check the screen, board map, panels, quit flag or prefs file; the last test calls
 * Huarongdao.Scan directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RewardAds;
using Xunit;

/// <summary>
/// One test for each thing a player can do, each played from the start as a player would.
/// </summary>
public class PlayerTests : Play
{
    [Fact]
    public void VerifyAgeClosesTheFormAndStoresTheId()
    {
        Start(false);
        // A three-digit ID fails, so the form stays and the error panel shows.
        Do("id 123 李雷");
        Assert.True(Shown("form") && Shown("error"));
        // By 2.2 seconds of game time the error panel has hidden again.
        Do("wait 2.2");
        Assert.False(Shown("error"));
        Do("id " + Adult + " 李雷");
        Assert.False(Shown("form"));
        Assert.Contains("IdCard=" + Adult, File.ReadAllText(prefs));
    }

    [Fact]
    public void StoredIdHidesTheFormOnALaterStart()
    {
        Start();
        // A second Game on the same prefs file stands for a later start, without sending the ID
        // again.
        game = new Game(prefs);
        screen = game.Screen();
        Assert.False(Shown("form"));
        Assert.True(Shown("menu"));
    }

    [Fact]
    public void MinorPlaysOnlyFridayToSundayFrom20To21AndAnAdultAlways()
    {
        Start();
        Do("wait 0.1");
        Assert.False(game.Quit);

        DateTime now = DateTime.Now;
        // A minor may play only from Friday to Sunday during hour 20, so the expected quit flag
        // follows the clock when the test runs.
        bool allowed = (now.DayOfWeek == DayOfWeek.Friday || now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday) && now.Hour == 20;
        // Deleting the prefs drops the adult's stored ID so the form appears again.
        File.Delete(prefs);
        Start(false);
        Do("id " + Minor + " 韩梅梅");
        Assert.Equal(!allowed, game.Quit);
        // On a later start the stored ID gives the age again.
        Start(false);
        Assert.Equal(!allowed, game.Quit);
    }

    [Fact]
    public void LevelListFillsTheDropdownAndTheLastLevelIsChosenAgain()
    {
        Start();
        // The menu line gives the chosen level, then every level name in list order.
        Assert.Equal("menu: 横刀立马 of 横刀立马 齐头并进 兵分三路", Line("menu:"));
        // Levels count from zero, so level 2 is the third name.
        Do("level 2", "begin");
        Start();
        Assert.Equal("menu: 兵分三路 of 横刀立马 齐头并进 兵分三路", Line("menu:"));
    }

    [Fact]
    public void BeginLaysOutTheChosenLevel()
    {
        Start();
        Do("level 1", "begin");
        Assert.Equal("12231223789045564  6", Board);
        Assert.StartsWith("关卡:齐头并进 步数:0", screen);
        Assert.False(Shown("menu"));
    }

    [Fact]
    public void DragMovesAPieceAddsAStepAndPlaysASound()
    {
        Start();
        Do("begin");
        // Sounds are printed to standard output, which is captured for the drag and restored in
        // finally even if the command throws.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Do("drag 0 4 right 1");
        }
        finally
        {
            Console.SetOut(console);
        }
        // Column 0, row 4 held piece 9, so the last row changes from "9  0" to " 9 0".
        Assert.Equal("1223122345564786 9 0", Board);
        Assert.StartsWith("关卡:横刀立马 步数:1", screen);
        Assert.Contains("sound: pop" + Environment.NewLine, log.ToString());
    }

    [Fact]
    public void WinShowsTheLevelAndStepsAndStopsInput()
    {
        // Set before Start so the game loads the test levels.
        TestLevels();
        Start();
        Do("level 1", "begin", "drag 1 2 down 1");
        Assert.True(Shown("win"));
        Assert.Contains("恭喜通关:\n一步\n您的步数为:1", screen);
        string board = Board;
        Do("drag 0 0 up 1", "drag 3 4 left 1");
        Assert.Equal(board, Board);
    }

    [Fact]
    public void NextLevelReplacesThePiecesAndRestartsTheSteps()
    {
        TestLevels();
        Start();
        // 一步 is the last test level, so the next one is the first again.
        Do("level 1", "begin", "drag 1 2 down 1", "nextlevel");
        Assert.Equal("3228322 05516 416749", Board);
        Assert.StartsWith("关卡:无解 步数:0", screen);
        Assert.False(Shown("win"));
        Do("back");
        Assert.Equal("menu: 无解 of 无解 一步", Line("menu:"));
    }

    [Fact]
    public void BackShowsTheMenuAndClosesTheAiPanel()
    {
        Start();
        // The one-second wait lets the rewarded ad load, so ai opens the panel.
        Do("level 1", "begin", "wait 1", "ai");
        Assert.True(Shown("ai panel"));
        Do("back");
        Assert.True(Shown("menu") && Shown("ai button"));
        Assert.False(Shown("ai panel"));
        Assert.Equal("menu: 齐头并进 of 横刀立马 齐头并进 兵分三路", Line("menu:"));
    }

    [Fact]
    public void CloseQuitsTheGame()
    {
        Start();
        Assert.Equal("quit\n", Do("close"));
        Assert.True(game.Quit);
    }

    [Fact]
    public void AiHintDrawsTheSolutionAndStepsThroughItClamped()
    {
        Start();
        Do("begin", "wait 1", "ai");
        Assert.True(Shown("loading") && Shown("ai panel"));
        Assert.False(Shown("ai button"));
        WaitForSolver();
        string start = "HCCMHCCMZyyGZppGp  p";
        Assert.Equal(start, Ai);
        // Negative steps walk toward the solved board; -1000 clamps there, with the 2x2 piece at
        // indices 13, 14, 17 and 18.
        Do("aistep -1");
        Assert.NotEqual(start, Ai);
        Do("aistep -1000");
        Assert.Equal("CC", Ai.Substring(13, 2));
        Assert.Equal("CC", Ai.Substring(17, 2));
        Do("aistep 1000");
        Assert.Equal(start, Ai);
    }

    [Fact]
    public void RewardedAdLoadsOneSecondAfterStartAndAfterEachHint()
    {
        Start();
        Do("begin", "ai");
        // Before the ad has had a second to load, ai opens nothing.
        Assert.False(Shown("ai panel"));
        Do("wait 1", "ai");
        Assert.True(Shown("ai panel"));
        WaitForSolver();
        // The ad loads again after each hint, so ai straight after begin opens nothing.
        Do("back", "begin", "ai");
        Assert.False(Shown("ai panel"));
        Do("wait 1", "ai");
        Assert.True(Shown("ai panel"));
    }

    [Fact]
    public void SolverGivesTheBoardsFromTheSolvedOneBackToTheStart()
    {
        List<string> path = new Huarongdao().Scan("12231223789045564  6");
        Assert.Equal("12231223789045564  6", path[path.Count - 1]);
        // Scan's first board is the solved one, with the 2x2 piece at the bottom middle.
        Assert.Equal("22", path[0].Substring(17, 2));
        // A board with no solution gives null.
        Assert.Null(new Huarongdao().Scan("3228322 05516 416749"));
    }
}
