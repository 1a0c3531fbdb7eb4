/*
 * Runs the game from the console. Main registers the scene builders, asks for "title" and runs one
 * frame so that the deferred load builds it, then passes each input line to Do. Do splits a line
 * into a verb and its arguments and acts through Input.held, EventSystem.current.Click or a
 * Dropdown's value. It advances frames with Engine.Run or Engine.Frame, and Screen then reports
 * the state as text.
 */
using System;
using System.Globalization;
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads "title", then reads one command a line, runs the frame loop while it lasts and
/// prints the screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// When true, Engine.Run sleeps so that frames keep to real time; when false, frames run as
    /// fast as they can.
    /// </summary>
    public static bool paced = true;

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("title");
        // LoadScene only records the name, and this frame builds the scene at its end, so the
        // first screen already shows the title.
        Engine.Frame();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null) Console.WriteLine(Do(line));
    }

    public static string Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = 0;
        // The last word counts as seconds only if it parses in invariant culture; for example,
        // "hold D 0.5" gives 0.5.
        bool timed = w.Length > 1 && float.TryParse(w[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
        // Keys are the words between the verb and the trailing number, so "hold A LeftShift 2"
        // gives A and LeftShift, and "press E" gives E. A word that is not exactly an enum name,
        // such as "3" or "e", becomes None, which fails the hold and press cases.
        KeyCode[] keys = w.Skip(1).SkipLast(w.Length > 2 ? 1 : 0).Select(k => Enum.TryParse(k, out KeyCode c) && c.ToString() == k ? c : KeyCode.None).ToArray();
        GameObject target = w.Length > 1 ? GameObject.Find(w[1]) : null;
        Dropdown dropdown = target?.GetComponent<Dropdown>();
        switch (w.FirstOrDefault())
        {
            case "wait" when w.Length == 2 && timed:
                Engine.Run(seconds, paced);
                break;
            case "hold" when w.Length > 2 && timed && !keys.Contains(KeyCode.None):
            case "press" when w.Length == 2 && !keys.Contains(KeyCode.None):
                Input.held.UnionWith(keys);
                // press holds its keys for one frame (1/60 s).
                Engine.Run(w[0] == "hold" ? seconds : 1f / Engine.FrameRate, paced);
                // Keys are released at once, so the next command starts with nothing held.
                Input.held.Clear();
                break;
            case "click" when w.Length == 2 && target != null:
            case "rclick" when w.Length == 2 && target != null:
                // rclick uses button 1, which a Button ignores, so only other click handlers react
                // to it.
                EventSystem.current.Click(target, w[0] == "click" ? 0 : 1);
                Engine.Frame();
                break;
            // The Dropdown fires onValueChanged only when the index changes, so selecting the
            // current index changes nothing.
            case "select" when w.Length == 3 && dropdown != null && int.TryParse(w[2], out int index):
                dropdown.value = index;
                Engine.Frame();
                break;
            default:
                // A refused command runs no frame and returns no screen.
                return "cannot do: " + line;
        }
        return Screen();
    }

    public static string Screen()
    {
        string s = FormattableString.Invariant($"[{SceneManager.current}] t={Time.time:0.00}");
        mainMgr m = mainMgr.instance;
        if (m != null)
            s += FormattableString.Invariant($" x={m.player.transform.position.x:0.00} hp={m.player.hp:0.0} coin={m.player.coin} day={m.Day} shifts={m.PartTimeNum}");
        s += " lang=" + (LeanLocalization.CurrentLanguage ?? "-");
        var shown = Engine.Shown();
        s += "\npedestrians x:" + string.Concat(shown.Where(g => g.GetComponent<pedestrianAI>() != null)
            .Select(g => FormattableString.Invariant($" {g.transform.position.x:0.0}")));
        s += "\nUI:";
        foreach (GameObject g in shown.Where(g => g.GetComponent<UIBehaviour>() != null))
        {
            Text text = g.GetComponent<Text>();
            Slider slider = g.GetComponent<Slider>();
            // Each shown UI object prints its name, followed by its quoted text or its slider
            // value when it has one.
            s += " " + g.name + (text != null ? "=\"" + text.text + "\"" : slider != null ? FormattableString.Invariant($"={slider.value}") : "");
        }
        return s;
    }
}
