/*
 * Checks the ID rules case by case, the shape of the solver's path, how drags are blocked, snapped
 * and cancelled, and the AI and ad failure paths.
 */
using System.Collections.Generic;
using System.Linq;
using RewardAds;
using Xunit;

/// <summary>
/// The rules, branches and error paths that play rests on.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Refused: 17 characters, a leading 0, an impossible birth date, the adult's ID with another
    /// last digit and an empty name; a valid ID may end in x or X.
    /// </summary>
    [Theory]
    [InlineData("11010119900307001", "李雷", false)]
    [InlineData("010101199003070018", "李雷", false)]
    [InlineData("10010119900307001x", "李雷", false)]
    [InlineData("110101199002300014", "李雷", false)]
    [InlineData("110101199003070012", "李雷", false)]
    [InlineData("11010119900307002x", "李雷", true)]
    [InlineData("11010119900307002X", "李雷", true)]
    [InlineData(Adult, "", false)]
    public void IdNeedsLengthProvinceDateAndCheckCharacterAndANameToo(string id, string name, bool accepted)
    {
        Start(false);
        Do("id " + id + " " + name);
        Assert.Equal(accepted, !Shown("form"));
        Assert.Equal(!accepted, Shown("error"));
    }

    [Fact]
    public void SolverReturnsASolvedBoardAloneAndOtherwiseMovesOnePieceAStep()
    {
        Assert.Equal(new List<string> { "155317834  642269220" }, new Huarongdao().Scan("155317834  642269220"));
        List<string> path = new Huarongdao().Scan(Classic);
        for (int i = 1; i < path.Count; i++)
        {
            // Changed cells map to the piece involved, the old one where a cell emptied, and
            // exactly one distinct piece may appear.
            IEnumerable<char> moved = Enumerable.Range(0, 20).Where(c => path[i][c] != path[i - 1][c])
                .Select(c => path[i][c] == ' ' ? path[i - 1][c] : path[i][c]).Distinct();
            Assert.Single(moved);
            // Equal sorted characters mean no cell was gained or lost.
            Assert.Equal(path[i].OrderBy(c => c), path[i - 1].OrderBy(c => c));
        }
    }

    [Fact]
    public void DragStopsAtAPieceAndAtTheEdge()
    {
        Start();
        // Each drag meets a piece or the edge, so the board stays classic and no step counts.
        Do("begin", "drag 1 3 up 1", "drag 0 4 left 1", "drag 0 0 up 1");
        Assert.Equal(Classic, Board);
        Assert.StartsWith("关卡:横刀立马 步数:0", screen);
    }

    [Fact]
    public void DragSlidesOverTwoCellsSnapsOnReleaseFromAQuarterCellAndGoesBackWhenCancelled()
    {
        Start();
        Do("begin", "drag 0 4 right 2");
        Assert.Equal("1223122345564786  90", Board);
        // A tenth of a cell is released without snapping.
        Do("drag 2 4 left 0.1");
        Assert.Equal("1223122345564786  90", Board);
        Assert.StartsWith("关卡:横刀立马 步数:1", screen);
        // A quarter cell snaps a full cell and counts a step.
        Do("drag 2 4 left 0.25");
        Assert.Equal("1223122345564786 9 0", Board);
        Assert.StartsWith("关卡:横刀立马 步数:2", screen);
        Do("drag 1 4 left 0.8 cancel");
        Assert.Equal("1223122345564786 9 0", Board);
        Assert.StartsWith("关卡:横刀立马 步数:2", screen);
    }

    [Fact]
    public void BigPieceMovesOnlyWhereBothCellsAheadAreFree()
    {
        TestLevels();
        Start();
        // Only one of the two cells beneath the big piece is free, so it stays.
        Do("level 1", "begin", "drag 0 4 right 1", "drag 1 2 down 1");
        Assert.Equal("1553178342264226 9 0", Board);
        Do("drag 1 4 left 1", "drag 1 2 down 1");
        Assert.Equal("155317834  642269220", Board);
        Assert.True(Shown("win"));
    }

    [Fact]
    public void SolverGetsTheBoardAsThePiecesStandAfterMoves()
    {
        Start();
        Do("begin", "drag 0 4 right 1", "drag 0 2 down 1", "drag 1 2 left 1", "wait 1", "ai");
        Assert.Equal("1223122355 6478649 0", Board);
        WaitForSolver();
        // The AI grid matches the board after the three moves, not the level's layout.
        Assert.Equal("HCCMHCCMyy GZppGZp p", Ai);
    }

    [Fact]
    public void AiOnABoardWithNoSolutionClosesThePanelAndBringsTheButtonBack()
    {
        TestLevels();
        Start();
        Do("begin", "wait 1", "ai");
        WaitForSolver();
        Assert.False(Shown("ai panel") || Shown("loading"));
        Assert.True(Shown("ai button"));
    }

    [Fact]
    public void FailedAdLoadShowsItsMessageAndTheHintStaysClosed()
    {
        // Set before Start so the ad load fails with this message.
        RewardVideoAd.LoadError = "广告服务不可用";
        Start();
        Do("begin", "wait 1.1", "ai");
        Assert.EndsWith("debug:广告服务不可用", Line("关卡"));
        Assert.False(Shown("ai panel"));
    }
}
