using System;
using System.IO;
using System.Linq;
using RewardAds;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host program's scene and commands, as a player would.
/// </summary>
public abstract class Play : IDisposable
{
    protected const string Adult = "110101199003070011";
    protected const string Classic = "12231223455647869  0";

    /// <summary>
    /// The ID of one who turns 18 tomorrow, so is a minor today.
    /// </summary>
    protected static string Minor
    {
        get
        {
            string id = "110101" + DateTime.Now.AddDays(1).AddYears(-18).ToString("yyyyMMdd") + "001";
            int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            return id + "10X98765432"[Enumerable.Range(0, 17).Sum(i => (id[i] - '0') * weights[i]) % 11];
        }
    }
    protected readonly string prefs = Path.GetTempFileName();
    protected Game game;
    protected string screen;

    protected Play()
    {
        Engine.ResourcesFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
        RewardVideoAd.LoadError = null;
    }

    /// <summary>
    /// The test's own levels: one with no solution, then one a step from the win.
    /// </summary>
    protected static void TestLevels()
    {
        Engine.ResourcesFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Levels");
    }

    /// <summary>
    /// Starts the game and, unless told not to, passes the age check with an adult's ID.
    /// </summary>
    protected void Start(bool verify = true)
    {
        game = new Game(prefs);
        screen = game.Screen();
        if (verify)
        {
            Do("id " + Adult + " 李雷");
        }
    }

    protected string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            screen = game.Run(command);
        }
        return screen;
    }

    protected void WaitForSolver()
    {
        for (int i = 0; i < 50 && Shown("loading"); i++)
        {
            Do("wait 0.2");
        }
    }

    protected bool Shown(string panel)
    {
        return Line("shown:").Substring(6).Split(',').Select(p => p.Trim()).Contains(panel);
    }

    protected string Line(string start)
    {
        return screen.Split('\n').First(l => l.StartsWith(start));
    }

    /// <summary>
    /// The board as its 20-character map.
    /// </summary>
    protected string Board { get { return Grid("board:"); } }

    /// <summary>
    /// The AI grid: whose slice each image holds (C caocao, p pawn, upper case a vertical general,
    /// lower case a horizontal one).
    /// </summary>
    protected string Ai { get { return Grid("ai:"); } }

    string Grid(string title)
    {
        string[] lines = screen.Split('\n');
        int at = Array.IndexOf(lines, title);
        return at < 0 ? null : string.Concat(lines.Skip(at + 1).Take(5).Select(l => l.Substring(1, 4)));
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }
}
