// The start: plays Unity's part for the game in src/. It builds the scenes (Scenes.cs), runs the frame loop on
// typed commands from standard input, one a line, and after each prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    // Frames run after each command, so that the UI's animations end.
    const float Settle = 0.5f;

    public static int Main(string[] args)
    {
        // The leaderboard server: one already running at the URL given, or a new one on a free loopback port.
        Scenes.Start(args.Length > 0 ? args[0].TrimEnd('/') + "/" : new LeaderboardServer.Server().Start(0));
        // The loading scene frame by frame (each new count), then the main scene once it has settled.
        string shown = "";
        for (int i = 0; i < 1800; i++) // at most 30 s (UILoading waits up to 20 s for an ad)
        {
            EngineHost.Step();
            if (Object.FindObjectOfType<ViewManager>() != null)
                break;
            string screen = Screen();
            if (screen != shown)
                Console.Write(shown = screen);
        }
        EngineHost.RunSeconds(2 * Settle);
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "tap": EngineHost.PointerDown(); EngineHost.PointerUp(); break;
                case "hold": EngineHost.PointerDown(); break;
                case "release": EngineHost.PointerUp(); break;
                case "click":
                    if (!Click(arg))
                        Console.WriteLine(EngineHost.ClickRefusedBy != null ? "(click refused: dialog " + EngineHost.ClickRefusedBy + " is shown)" : "(no button " + arg + ")");
                    break;
                case "back": EngineHost.KeyDown(KeyCode.Escape); break;
                case "pause": EngineHost.Pause(true); Console.WriteLine("(in the background)"); continue;
                case "resume": EngineHost.Pause(false); break;
                case "rotate":
                    EngineHost.SetScreen(UnityEngine.Screen.height, UnityEngine.Screen.width);
                    Console.WriteLine("(screen " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + ")");
                    break;
                case "wait": EngineHost.RunSeconds(float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0); break;
                case "screen": Console.Write(Screen()); continue;
                case "quit": EngineHost.Quit(); return 0;
                default: Console.WriteLine("commands: tap, hold, release, click NAME [N], back, wait SECONDS, screen, pause, resume, rotate, quit"); continue;
            }
            EngineHost.RunSeconds(Settle);
            Console.Write(Screen());
            if (EngineHost.QuitRequested) // Application.Quit
                break;
        }
        EngineHost.Quit();
        return 0;
    }

    // "click NAME", or "click NAME N": the n-th button of that name as the screen lists them.
    static bool Click(string arg)
    {
        int space = arg.LastIndexOf(' ');
        return space > 0 && int.TryParse(arg.Substring(space + 1), out int n) ? EngineHost.Click(arg.Substring(0, space), n) : EngineHost.Click(arg);
    }

    // The loading UI, or the visible views and dialogs, each with its visible texts and clickable buttons.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        ViewManager views = Object.FindObjectOfType<ViewManager>();
        if (views == null)
        {
            foreach (UILoading loading in Object.FindObjectsOfType<UILoading>())
                Describe(sb, "loading", loading.gameObject);
            return sb.ToString();
        }
        foreach (Transform layer in new[] { views.transform, Object.FindObjectOfType<DialogManager>().transform })
            foreach (Transform t in Children(layer))
            {
                UIElement element = t.GetComponent<UIElement>();
                if (element != null && element.isVisible && t.gameObject.activeInHierarchy)
                    Describe(sb, (layer == views.transform ? "view " : "dialog ") + element.elementName, t.gameObject);
            }
        if (views.FindView(ViewIndex.InGame).isVisible)
            DescribeRun(sb);
        return sb.ToString();
    }

    // What the run's canvas shows: the theme, the bonus form taken, the horde with its hats, and the run's labels (zone,
    // starter buffs in use, the bonus alert).
    static void DescribeRun(StringBuilder sb)
    {
        ZombieObject[] zombies = Object.FindObjectsOfType<ZombieObject>();
        BonusType form = Gameplay.Instance.currentBonusType;
        Describe(sb, "run: theme " + Gameplay.Instance.currentActiveTheme?.name + (form != BonusType.None ? ", form " + form : "")
            + ", " + Gameplay.Instance.CountZombie() + " zombies, hats: "
            + string.Join(" ", zombies.Select(z => z.WearingHatId == "" ? "-" : z.WearingHatId)) + ", speed "
            + Gameplay.Instance.GetCurrenMoveXSpeed().ToString("0.##", CultureInfo.InvariantCulture), GameObject.Find("Labels"));
    }

    static void Describe(StringBuilder sb, string title, GameObject root)
    {
        List<string> texts = new List<string>(), buttons = new List<string>();
        Walk(root.transform, texts, buttons, true);
        sb.Append("== ").Append(title).Append('\n');
        Lines(sb, texts, " | ");
        Lines(sb, buttons.Select(b => "[" + b + "]"), " ");
    }

    // Items joined on lines of about 100 characters.
    static void Lines(StringBuilder sb, IEnumerable<string> items, string separator)
    {
        string line = "";
        foreach (string item in items)
        {
            if (line.Length > 0 && line.Length + item.Length > 100)
            {
                sb.Append("  ").Append(line).Append('\n');
                line = "";
            }
            line += (line.Length > 0 ? separator : "") + item;
        }
        if (line.Length > 0)
            sb.Append("  ").Append(line).Append('\n');
    }

    // Hidden parts: inactive objects, transparent canvas groups, switched-off canvases.
    static void Walk(Transform t, List<string> texts, List<string> buttons, bool clickable)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy)
            return;
        foreach (CanvasGroup group in go.GetComponents<CanvasGroup>())
        {
            if (group.enabled && group.alpha <= 0f)
                return;
            clickable &= !group.enabled || group.blocksRaycasts;
        }
        Canvas canvas = go.GetComponent<Canvas>();
        if (canvas != null && !canvas.enabled)
            return;
        string text = go.GetComponent<TMPro.TMP_Text>() is TMPro.TMP_Text tmp && tmp.enabled ? tmp.text
            : go.GetComponent<Text>() is Text ui && ui.enabled ? ui.text : null;
        if (!string.IsNullOrEmpty(text))
            texts.Add(text.Replace("\n", " / "));
        Button button = go.GetComponent<Button>();
        if (button != null && clickable && button.enabled && button.IsInteractable())
            buttons.Add(go.name);
        foreach (Transform child in Children(t))
            Walk(child, texts, buttons, clickable);
    }

    static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
}
