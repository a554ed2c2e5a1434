/*
 * Drives a scene from console commands: Main registers the scene builders, loads the named scene
 * (or Game), runs one frame, then passes each non-blank line that does not start with # to Run.
 * Run splits a line into words, reads every word after the first as a float, and sends the command
 * to a helper. The helpers set mouse or touch input, press a drawn button, deal damage or print
 * objects. They then advance Host by one or more frames so the scene's scripts react before the
 * next line.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: loads a scene (Game unless another is named), then reads commands, one a line, and
/// runs the frames each asks for. The engine stand-in prints logs, sounds, ads and scene loads as
/// they happen.
/// </summary>
public static class Program
{
    const string Usage = "commands: click NAME | tap X Z | drag X1 Z1 X2 Z2 | swipe DY | pinch D | wait S | hit NAME N | find NAME | show | load NAME";

    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(args.Length > 0 ? args[0] : "Game");
        // One frame runs before any command, so the scene's scripts have drawn once and click can
        // check Host.Drawn.
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a command script can carry its
            // own comments.
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                Console.WriteLine("> " + line);
                Run(line);
            }
        }
    }

    public static void Run(string line)
    {
        // Run expects a non-blank line, as Main passes it; words[0] needs at least one word.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest keeps the inner spaces of everything after the command word, so names with spaces
        // work: "find Grid Piece" gives rest "Grid Piece".
        string rest = line.Substring(words[0].Length).Trim();
        // A word that is not a number becomes NaN, so name words give NaN; click, find and load
        // ignore numbers, and hit checks only its last word.
        float[] numbers = words.Skip(1).Select(Number).ToArray();
        bool numbersOk = !numbers.Any(float.IsNaN);
        // Each when clause checks the word count; a wrong count or a bad number falls through to
        // default and prints Usage.
        switch (words[0])
        {
            case "click" when rest.Length > 0:
                Click(rest);
                break;
            case "tap" when words.Length == 3 && numbersOk:
                // A tap is a drag of zero frames between the same two points: pressed there for
                // one frame, then released.
                Drag(numbers[0], numbers[1], numbers[0], numbers[1], 0);
                break;
            case "drag" when words.Length == 5 && numbersOk:
                Drag(numbers[0], numbers[1], numbers[2], numbers[3], 25);
                break;
            case "swipe" when words.Length == 2 && numbersOk:
                // One finger starts at a fixed screen point and moves DY pixels vertically.
                Fingers(new[] { new Vector2(640, 360) }, new[] { new Vector2(0, numbers[0]) });
                break;
            case "pinch" when words.Length == 2 && numbersOk:
                // Two fingers start 200 pixels apart and each moves D/2 outward, so their gap
                // grows by D: pinch 100 takes it from 200 to 300, and a negative D closes it.
                Fingers(new[] { new Vector2(540, 360), new Vector2(740, 360) }, new[] { new Vector2(-numbers[0] / 2, 0), new Vector2(numbers[0] / 2, 0) });
                break;
            case "wait" when words.Length == 2 && numbersOk:
                Host.Run(numbers[0]);
                break;
            case "hit" when words.Length >= 3 && !float.IsNaN(numbers[numbers.Length - 1]):
                // Three or more words means rest has a space, so LastIndexOf finds one; "hit
                // Ground Bug 5" hits "Ground Bug" for 5.
                Hit(rest.Substring(0, rest.LastIndexOf(' ')).Trim(), numbers[numbers.Length - 1]);
                break;
            case "find" when rest.Length > 0:
                Find(rest);
                break;
            case "show":
                foreach (Host.Drawing d in Host.Drawn)
                {
                    Console.WriteLine(d);
                }
                break;
            case "load" when rest.Length > 0:
                Host.LoadScene(rest);
                // As in Main, one frame runs after the load so its scripts run before the next
                // command.
                Host.Frame();
                break;
            default:
                Console.WriteLine("can't do '" + line + "': " + Usage);
                break;
        }
    }

    static float Number(string word)
    {
        float value;
        // Invariant culture reads "2.5" with a dot whatever the machine's locale.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : float.NaN;
    }

    // Presses an on-screen button by its style name or text and runs one frame.
    static void Click(string name)
    {
        // Matches a button by style name or by text, the same two ways the press is matched.
        if (!Host.Drawn.Any(d => d.kind == "Button" && (d.style == name || d.text == name)))
        {
            Console.WriteLine("no button '" + name + "' on screen");
            return;
        }
        // The press is registered first, so the button reports true in the frame that follows.
        Host.Press(name);
        Host.Frame();
    }

    // The mouse down at world point 1, moved to point 2 over the given frames, then up.
    static void Drag(float x1, float z1, float x2, float z2, int frames)
    {
        Camera camera = Camera.main;
        // Null when no enabled camera is tagged MainCamera.
        if (!camera)
        {
            Console.WriteLine("no camera on screen");
            return;
        }
        // The points lie on the ground plane y = 0 and become screen pixels through the camera.
        Vector3 from = camera.WorldToScreenPoint(new Vector3(x1, 0, z1));
        Vector3 to = camera.WorldToScreenPoint(new Vector3(x2, 0, z2));
        for (int i = 0; i <= frames; i++)
        {
            // The mouse is held for frames + 1 frames, moving linearly: with 25 frames, frame 5 is
            // 20% of the way. With 0 frames the fraction is fixed at 1, avoiding 0/0.
            Input.SetMouse(Vector3.Lerp(from, to, frames == 0 ? 1 : i / (float)frames), true);
            Host.Frame();
        }
        // The release comes in one more frame at the end point.
        Input.SetMouse(to, false);
        Host.Frame();
    }

    // Fingers put down, moved by the given pixels over ten frames, and lifted.
    static void Fingers(Vector2[] start, Vector2[] moves)
    {
        Touch[] touches = new Touch[start.Length];
        // There are twelve steps: step 0 puts the fingers down with no delta, steps 1 to 10 each
        // move a tenth of the total, and step 11 ends them where they stopped.
        for (int step = 0; step <= 11; step++)
        {
            for (int i = 0; i < start.Length; i++)
            {
                Vector2 delta = step == 0 || step == 11 ? Vector2.zero : new Vector2(moves[i].x / 10, moves[i].y / 10);
                touches[i].deltaPosition = delta;
                touches[i].position = step == 0 ? start[i] : touches[i].position + delta;
                touches[i].phase = step == 0 ? TouchPhase.Began : step == 11 ? TouchPhase.Ended : TouchPhase.Moved;
            }
            // Cloning hands over a separate array, so the next step's edits leave it alone.
            Input.SetTouches((Touch[])touches.Clone());
            Host.Frame();
        }
        Input.SetTouches(new Touch[0]);
        // A frame with no touches follows the lift, so nothing counts as touching afterwards.
        Host.Frame();
    }

    // Stands in for the bites and shots that this project does not hold.
    static void Hit(string name, float damage)
    {
        // Every Entity with exactly this name takes the damage, and any whose health reaches 0 or
        // less dies through Die.
        Entity[] targets = UnityEngine.Object.FindObjectsOfType<Entity>().Where(e => e.name == name).ToArray();
        if (targets.Length == 0)
        {
            Console.WriteLine("nothing named '" + name + "' to hit");
            return;
        }
        foreach (Entity e in targets)
        {
            e.TakeDamage(damage);
        }
        // One frame runs after all the hits so that deaths and their effects show.
        Host.Frame();
    }

    static void Find(string name)
    {
        Transform[] found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
        if (found.Length == 0)
        {
            Console.WriteLine("no active object named '" + name + "'");
        }
        foreach (Transform t in found)
        {
            Entity entity = t.GetComponent<Entity>();
            // Prints position, yaw rounded to whole degrees, parent, and for an Entity its health
            // and the x scale of healthBar[0] to two decimals.
            Console.WriteLine(name + " at " + t.position + " facing " + t.eulerAngles.y.ToString("0") + " under " + (t.parent ? t.parent.name : "the scene")
                + (entity ? ", health " + entity.health + " of " + entity.maxHealth : "")
                + (entity && entity.healthBar.Length > 0 ? ", bar " + entity.healthBar[0].localScale.x.ToString("0.00") : ""));
        }
    }
}
