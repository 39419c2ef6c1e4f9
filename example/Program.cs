// The start: opens "home", then runs frames and reads the player's commands from standard input,
// one a line, printing what the screen shows as it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        new Player(Console.WriteLine).Run(Console.In);
    }
}

/// <summary>
/// Turns frames into printed changes: after each frame it compares labels, shown root objects and
/// GUI texts with the last frame's and prints only what differs, so an unchanged screen prints
/// nothing.
/// </summary>
public class Player
{
    private readonly Action<string> print;
    private string scene;
    private Dictionary<string, string> labels = new Dictionary<string, string>();
    private Dictionary<GameObject, bool> roots = new Dictionary<GameObject, bool>();
    private List<string> drawn = new List<string>();
    private Vector3 planchette;
    private bool planchetteMoving;

    public Player(Action<string> print)
    {
        this.print = print;
    }

    /// <summary>
    /// Output is set first so that log lines reach print. Scenes are registered before Launch,
    /// which only records "home"; the first Frame then builds that scene from them.
    /// </summary>
    public void Run(TextReader input)
    {
        Host.Output = print;
        Scenes.Register();
        Host.Launch("home");
        Frame();
        string line;
        while (!Host.HasQuit && (line = input.ReadLine()) != null)
            Command(line.Trim());
    }

    private void Command(string line)
    {
        // The verb is the text before the first space and arg is the trimmed rest: "tap
        // HomePanel/ShareBtn" gives "tap" and "HomePanel/ShareBtn". A blank line gives an empty
        // verb and falls to the help text.
        string verb = line.Split(' ')[0], arg = line.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "tap":
                if (!Host.Tap(arg))
                    print("nothing to tap at " + arg);
                break;
            case "type":
                if (!Host.Type(arg))
                    print("no keyboard is open");
                break;
            case "press":
                // The label counts only if a GUI button drawn with that label matches it in the
                // next frame; otherwise Host.Frame drops it at the end of that frame.
                Host.Click(arg);
                break;
            case "slide":
                Host.Slide(Number(arg));
                break;
            case "drag":
                Host.Drag(Number(arg));
                break;
            // Worked through, "wait 1" gives Math.Round(1 / (1/30)) = 30, so the loop runs 29
            // frames and the frame after the switch makes the 30th, one second of game time. "wait
            // 0" still runs that one frame.
            case "wait":
                // Game time passes frame by frame; each frame gives the answer thread real time.
                for (int frames = (int)Math.Round(Number(arg) / Host.FrameStep); frames > 1 && !Host.HasQuit; frames--)
                {
                    Thread.Sleep(2);
                    Frame();
                }
                break;
            case "look":
                Look(arg);
                return;
            default:
                print("commands: tap PATH, type TEXT, press LABEL, slide VALUE, drag DY, wait SECONDS, look PATH");
                return;
        }
        // A level asked for opens before the next command.
        do
            Frame();
        while (Application.isLoadingLevel);
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private void Frame()
    {
        Host.Frame();
        if (Host.Scene != scene)
        {
            scene = Host.Scene;
            // An object counts as tappable when it is active and has a script that declares
            // OnMouseUp, public or not, much as Host finds the method when it sends a tap.
            var tappable = Host.Objects.Where(o => o.activeInHierarchy && o.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null));
            print("scene: " + scene + " (tap: " + string.Join(", ", tappable.Select(Path)) + ")");
            // These are emptied so that every label and text of the new scene prints once below,
            // and the roots are taken now so that the new scene's objects are not all reported as
            // shown.
            labels = new Dictionary<string, string>();
            roots = Roots();
            drawn = new List<string>();
        }
        foreach (UILabel label in Host.Objects.Select(o => o.GetComponent<UILabel>()).Where(l => l != null))
        {
            string path = Path(label.gameObject);
            if (!labels.TryGetValue(path, out string was) || was != label.text)
                print("label " + label.gameObject.name + ": " + label.text);
            labels[path] = label.text;
        }
        Dictionary<GameObject, bool> now = Roots();
        foreach (KeyValuePair<GameObject, bool> root in now.Where(r => roots[r.Key] != r.Value))
            print((root.Value ? "shown: " : "hidden: ") + root.Key.name);
        roots = now;
        // A text drawn every frame prints once; if it is missing for a frame and then comes back,
        // it prints again.
        foreach (string text in Host.Drawn.Where(t => !drawn.Contains(t)))
            print("screen: " + text);
        drawn = Host.Drawn;
        Board();
    }

    // A board target is found as "NAME/NAME"; the planchette is at rest once it stays put a frame.
    private void Board()
    {
        GameObject sprite = GameObject.Find("/planchette/planchette_sprit");
        if (sprite == null)
            return;
        Vector3 position = sprite.transform.position;
        if (position != planchette)
            planchetteMoving = true;
        else if (planchetteMoving)
        {
            // Only the first still frame after a move reports, so a planchette at rest prints its
            // target once.
            planchetteMoving = false;
            // A target is an object whose parent has the same name and which lies within 0.01 of
            // the planchette in x and y, as Scenes.Target builds them. The first match in creation
            // order wins.
            GameObject target = Host.Objects.FirstOrDefault(o => o.transform.parent != null && o.transform.parent.gameObject.name == o.name
                && Math.Abs(o.transform.position.x - position.x) < 0.01f && Math.Abs(o.transform.position.y - position.y) < 0.01f);
            if (target != null)
                print("board: " + target.name);
        }
        planchette = position;
    }

    private void Look(string path)
    {
        GameObject o = GameObject.Find(path);
        if (o == null)
        {
            print("nothing at " + path);
            return;
        }
        // A sprite is as large as its sprite, anything else is a quad of one unit; both scaled.
        SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
        Vector3 size = renderer != null ? renderer.sprite.bounds.size : new Vector3(1, 1, 1);
        float pixelsPerUnit = Screen.height / (Camera.main.orthographicSize * 2);
        // Under the home camera (orthographicSize 5, at z -10) there are 1920 / 10 = 192 px per
        // unit, so an object at (0, 2) reports at (540, 1344), and an unscaled sprite 10.8 units
        // wide reports as 2074 px.
        Vector3 at = Camera.main.WorldToScreenPoint(o.transform.position);
        print(string.Format(CultureInfo.InvariantCulture, "{0}: at ({1:0}, {2:0}), {3:0} x {4:0} px", path, at.x, at.y,
            size.x * o.transform.localScale.x * pixelsPerUnit, size.y * o.transform.localScale.y * pixelsPerUnit));
    }

    private Dictionary<GameObject, bool> Roots() => Host.Objects.Where(o => o.transform.parent == null).ToDictionary(o => o, o => o.activeSelf);

    /// <summary>
    /// The path starts at the root and is joined by "/", the form GameObject.Find takes, so a
    /// printed path can be given back to tap and look.
    /// </summary>
    private static string Path(GameObject o) => o.transform.parent == null ? o.name : Path(o.transform.parent.gameObject) + "/" + o.name;
}
