using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds what the scene holds, runs frames, turns typed commands into a
/// player's clicks and touches, and prints what the screen shows.
/// </summary>
public class Game
{
    /// <summary>
    /// Sixty frames a second; every command, and every touch of a drag, advances the clock by this
    /// much.
    /// </summary>
    public const float FrameTime = 1f / 60;
    static readonly string[] Generals = { "huangzhong", "machao", "zhangfei", "zhaoyun", "guanyu" };
    /// <summary>
    /// Lines up by index with Generals: the vertical prefab gets the upper-case letter and the
    /// horizontal one the lower-case, so "zhangfei" gives 'Z' and 'z'.
    /// </summary>
    const string GeneralLabels = "hmzyg";

    public readonly MoveController controller;
    public readonly Fangchenmi fangchenmi;
    public bool Quit;
    readonly Camera camera;
    /// <summary>
    /// Filled in prefab order by Prefab, and read only by Screen to name the prefab behind each AI
    /// grid image.
    /// </summary>
    readonly Dictionary<Color, char> slices = new Dictionary<Color, char>();

    public Game(string playerPrefsFile)
    {
        // Must come before any GameObject is created, since it destroys whatever an earlier Game
        // left in the scene and loads the saved preferences.
        Engine.Reset(playerPrefsFile);
        // Quit is set only through this event, and both Main and Wait stop on it.
        Application.quitting += () => Quit = true;
        camera = new GameObject("Main Camera").AddComponent<Camera>();
        // Drag turns cell centres into finger positions through this camera, so moving it shifts
        // every touch.
        camera.transform.position = new Vector3(0, 1, -10);

        // Twelve prefabs in all (one, ten, one), so the red channel runs from 0 to 11/12 and the
        // colours stay distinct.
        Prefab("caocao", MoveController.ItemType.Big, 2, 2, 'C');
        for (int i = 0; i < Generals.Length; i++)
        {
            Prefab(Generals[i] + "_v", MoveController.ItemType.Vertical, 1, 2, char.ToUpper(GeneralLabels[i]));
            Prefab(Generals[i] + "_h", MoveController.ItemType.Horizontal, 2, 1, GeneralLabels[i]);
        }
        Prefab("pawn", MoveController.ItemType.Samll, 1, 1, 'p');

        GameObject main = new GameObject("MoveController");
        controller = main.AddComponent<MoveController>();
        main.AddComponent<AudioSource>();
        main.AddComponent<Example>();
        controller.Items = new List<Transform>();
        controller.aaaaaa = Ui<Text>("debug");
        controller.win = Panel("win", false);
        controller.guaqia = Ui<Text>("level");
        controller.down = Ui<Dropdown>("levels");
        controller.down.captionText = Ui<Text>("caption");
        controller.BeginUI = Panel("menu", true);
        controller.steps = Ui<Text>("steps");
        controller.WinText = Ui<Text>("win text");
        controller.pop = new AudioClip { name = "pop" };
        controller.pop2 = new AudioClip { name = "pop2" };
        controller.UILoading = Panel("loading", false);
        // Twenty images, one per board cell in row-major order, matching the layout Screen prints.
        controller.GridPraent = Enumerable.Range(0, 20).Select(i => Ui<Image>("grid " + i)).ToArray();
        controller.AIbutton = Panel("ai button", true);
        controller.AIPanel = Panel("ai panel", false);

        fangchenmi = new GameObject("Fangchenmi").AddComponent<Fangchenmi>();
        fangchenmi.fang = Panel("form", true);
        fangchenmi.IDtext = Ui<InputField>("id");
        fangchenmi.Nametext = Ui<InputField>("name");
        fangchenmi.ShowError = Panel("error", false);
        // The first frame, in which the new behaviours get Start; every field above must already
        // be set by then.
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// A piece's prefab: a placeholder sprite of one flat colour in the piece's shape, a box collider
    /// of its size (a cell is 2 world units) and its Item.size.
    /// </summary>
    void Prefab(string name, MoveController.ItemType size, int width, int height, char label)
    {
        GameObject go = new GameObject(name);
        // The colour comes from the prefab's position in the order, e.g. the third one (Count 2)
        // gets (2/12, 0.5, 10/12).
        Color color = new Color(slices.Count / 12f, 0.5f, 1 - slices.Count / 12f);
        slices.Add(color, label);
        // Eight pixels per cell.
        Texture2D texture = new Texture2D(width * 8, height * 8);
        // Every pixel has the same colour, so Screen can identify the prefab from pixel (0, 0)
        // alone.
        texture.SetPixels(0, 0, texture.width, texture.height, Enumerable.Repeat(color, texture.width * texture.height).ToArray());
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), new Vector2(0.5f, 0.5f));
        // A cell is 2 world units, so a 2-by-1 piece gets a 4-by-2 box.
        go.AddComponent<BoxCollider2D>().size = new Vector2(width * 2, height * 2);
        go.AddComponent<Item>().size = size;
        // Taken out of the scene, so the prefab itself is never stepped, hit by a raycast or
        // drawn, but Resources.Load finds it by name.
        Engine.AddPrefab(go);
    }

    static T Ui<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Panel(string name, bool shown)
    {
        GameObject go = new GameObject(name);
        go.SetActive(shown);
        return go;
    }

    /// <summary>
    /// Runs one command, each a player's click or drag, then a frame, and returns the screen.
    /// A click reaches only a button whose panel is shown; the form covers the whole screen.
    /// </summary>
    public string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do no harm.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // The form covers everything, then the menu; exactly one of form, menu and board is true.
        bool form = fangchenmi.fang.activeSelf;
        bool menu = !form && controller.BeginUI.activeSelf;
        bool board = !form && !menu;
        // Stays true only for wait, which needs no panel; every other case sets it to whether its
        // target is shown, and an unreachable command still steps a frame.
        bool reached = true;
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "id":
                    // The assignment both records reachability and gates the call.
                    if (reached = form)
                    {
                        fangchenmi.IDtext.text = words.Length > 1 ? words[1] : "";
                        // The name is every word after the ID, joined by single spaces, e.g. "id 7
                        // a b" gives ID "7" and name "a b".
                        fangchenmi.Nametext.text = string.Join(" ", words.Skip(2));
                        fangchenmi.OnClickForTrue();
                    }
                    break;
                case "level":
                    if (reached = menu)
                    {
                        controller.down.SetValueWithoutNotify(int.Parse(words[1]));
                    }
                    break;
                case "begin":
                    if (reached = menu)
                    {
                        controller.Begin();
                    }
                    break;
                case "close":
                    if (reached = menu)
                    {
                        controller.CloseApp();
                    }
                    break;
                case "drag":
                    // Only the form blocks a drag; the menu does not.
                    if (reached = !form)
                    {
                        Drag(int.Parse(words[1]), int.Parse(words[2]), words[3], float.Parse(words[4], CultureInfo.InvariantCulture), words.Length > 5 && words[5] == "cancel");
                    }
                    break;
                case "ai":
                    if (reached = board && controller.AIbutton.activeSelf)
                    {
                        controller.AIButton();
                    }
                    break;
                case "aistep":
                    if (reached = board && controller.AIPanel.activeSelf)
                    {
                        controller.ToChangeAILevel(int.Parse(words[1]));
                    }
                    break;
                case "nextlevel":
                    if (reached = board && controller.win.activeSelf)
                    {
                        controller.NextCheckpoint();
                    }
                    break;
                case "back":
                    if (reached = board)
                    {
                        controller.BackMain();
                    }
                    break;
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    // Unknown or empty input returns the help text without stepping a frame.
                    return "commands: id <ID> <name>, level <n>, begin, drag <col> <row> <left|right|up|down> <cells> [cancel], ai, aistep <n>, nextlevel, back, close, wait <seconds>\n";
            }
        }
        catch (Exception e)
        {
            // A missing or unparsable argument lands here and is logged; the frame still steps.
            Debug.Log(e);
        }
        // After quitting no more frames run.
        if (!Quit)
        {
            Engine.Step(FrameTime);
        }
        return (reached ? "" : "(not reachable)\n") + Screen();
    }

    /// <summary>
    /// A touch that begins on the cell and moves a few pixels a frame until the piece under it has
    /// come that many cells or has stopped following, then ends, or is cancelled by the system.
    /// </summary>
    void Drag(int col, int row, string direction, float cells, bool cancel)
    {
        // Any word other than left, right or up means down.
        Vector2 step = direction == "left" ? new Vector2(-1, 0) : direction == "right" ? new Vector2(1, 0)
            : direction == "up" ? new Vector2(0, 1) : new Vector2(0, -1);
        // Cell centre in world units, row 0 at the top: columns 0 to 3 give x -3, -1, 1, 3 and
        // rows 0 to 4 give y 5 down to -3, e.g. column 1, row 2 gives (-1, 1).
        Vector3 cell = new Vector3(col * 2 - 3, 5 - row * 2, 0);
        Vector2 finger = camera.WorldToScreenPoint(cell);
        // A zero direction makes this a point test; on an empty cell piece stays null.
        RaycastHit2D hit = Physics2D.Raycast(cell, Vector2.zero);
        Transform piece = hit.collider == null ? null : hit.transform;
        Vector3 start = piece == null ? cell : piece.position;
        float moved = 0;
        int still = 0;
        Touch(TouchPhase.Began, finger);
        // Ends once the piece has gone cells × 2 world units along the direction, or after 30
        // frames in a row without progress.
        while (moved < cells * 2 && still < 30)
        {
            finger += step * 10;
            Touch(TouchPhase.Moved, finger);
            Vector3 offset = (piece == null ? start : piece.position) - start;
            // Progress is the offset projected on the direction, so a piece pushed back gives a
            // negative value.
            float now = offset.x * step.x + offset.y * step.y;
            // On an empty cell the offset stays zero, so the drag ends after 30 moves.
            still = now == moved ? still + 1 : 0;
            moved = now;
        }
        Touch(cancel ? TouchPhase.Canceled : TouchPhase.Ended, finger);
        // Clears the touch so later frames see no finger down.
        Engine.SetTouches();
    }

    /// <summary>
    /// Each touch phase is seen for exactly one frame.
    /// </summary>
    static void Touch(TouchPhase phase, Vector2 position)
    {
        Engine.SetTouches(new Touch { phase = phase, position = position });
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// Lets frames pass in real time.
    /// </summary>
    void Wait(float seconds)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        while (!Quit && watch.Elapsed.TotalSeconds < seconds)
        {
            // (int) truncates 16.67 to 16 milliseconds.
            Thread.Sleep((int)(FrameTime * 1000));
            double now = watch.Elapsed.TotalSeconds;
            // Each step gets the real time since the last one, so the clock and due invokes follow
            // wall time even when the sleep overshoots.
            Engine.Step((float)(now - last));
            last = now;
        }
    }

    /// <summary>
    /// What the screen shows: texts, the panels shown, the board from the pieces' positions and,
    /// while the AI panel is shown, whose slice each grid image holds.
    /// </summary>
    public string Screen()
    {
        if (Quit)
        {
            return "quit\n";
        }
        StringBuilder screen = new StringBuilder();
        screen.AppendLine(controller.guaqia.text + " " + controller.steps.text + " debug:" + controller.aaaaaa.text);
        var panels = new[] { fangchenmi.fang, fangchenmi.ShowError, controller.BeginUI, controller.win, controller.UILoading, controller.AIbutton, controller.AIPanel };
        screen.AppendLine("shown: " + string.Join(", ", panels.Where(p => p.activeSelf).Select(p => p.name)));
        if (controller.BeginUI.activeSelf)
        {
            screen.AppendLine("menu: " + controller.down.captionText.text + " of " + string.Join(" ", controller.down.options.Select(o => o.text)));
        }
        if (controller.win.activeSelf)
        {
            screen.AppendLine(controller.WinText.text);
        }
        // Twenty cells, row-major, blank where no piece lies.
        char[] cells = new string(' ', 20).ToCharArray();
        foreach (Transform piece in controller.Items)
        {
            Item item = piece.GetComponent<Item>();
            int width = item.size == MoveController.ItemType.Big || item.size == MoveController.ItemType.Horizontal ? 2 : 1;
            int height = item.size == MoveController.ItemType.Big || item.size == MoveController.ItemType.Vertical ? 2 : 1;
            // Turns the piece's centre into its top-left cell, e.g. a Big piece at (0, 4) gives
            // left (0 - 2 + 4) / 2 = 1 and top (6 - 4 - 2) / 2 = 0; rounding snaps a piece caught
            // mid-drag to the nearest cell.
            int left = (int)Math.Round((piece.position.x - width + 4) / 2);
            int top = (int)Math.Round((6 - piece.position.y - height) / 2);
            for (int i = 0; i < width * height; i++)
            {
                // A later piece overwrites an earlier one where they overlap.
                cells[(top + i / width) * 4 + left + i % width] = item.type[0];
            }
        }
        screen.AppendLine("board:");
        Grid(screen, cells);
        if (controller.AIPanel.activeSelf)
        {
            screen.AppendLine("ai:");
            // An image without a sprite prints a blank; otherwise its corner pixel colour is
            // looked up in slices.
            Grid(screen, controller.GridPraent.Select(image => image.sprite == null ? ' ' : slices[image.sprite.texture.GetPixels(0, 0, 1, 1)[0]]).ToArray());
        }
        return screen.ToString();
    }

    static void Grid(StringBuilder screen, char[] cells)
    {
        for (int row = 0; row < 5; row++)
        {
            screen.AppendLine("|" + new string(cells, row * 4, 4) + "|");
        }
    }

    static void Main(string[] args)
    {
        // No byte-order mark is written or expected.
        Console.InputEncoding = new UTF8Encoding(false);
        Console.OutputEncoding = new UTF8Encoding(false);
        Game game = new Game(args.Length > 0 ? args[0] : "playerprefs.txt");
        Console.Write(game.Screen());
        string line;
        // Ends at end of input or once the game has quit.
        while (!game.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(game.Run(line));
        }
    }
}
