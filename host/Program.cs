// The host example: plays Unity's part. It builds the scenes in code, runs the frames and reads
// commands from standard input, one a line (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        Start(args.Length > 0 ? int.Parse(args[0]) : 2);
        string line;
        while (!Engine.quitRequested && (line = Console.In.ReadLine()) != null)
        {
            try
            {
                if (!Command(line.Trim(), Console.Out)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                Console.Error.WriteLine(e);
            }
        }
        return 0;
    }

    /// <summary>Sets the builders, loads the scene and runs its first frame.</summary>
    public static void Start(int scene)
    {
        Engine.sceneBuilder = Scenes.Create;
        Engine.LoadScene(scene, false);
        Engine.Frame();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Command(string line, System.IO.TextWriter output)
    {
        if (line.Length == 0 || line.StartsWith("#")) return true;
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                Click(Find(words[1]));
                Engine.Frame();
                break;
            case "type":
                Find(words[1]).GetComponent<UILabel>().text = words.Length > 2 ? words[2] : "";
                Engine.Frame();
                break;
            case "slide":
                Find(words[1]).GetComponent<UISlider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                Engine.Frame();
                break;
            case "drag":
                string[] by = words[2].Split(' ');
                Drag(Find(words[1]), float.Parse(by[0], CultureInfo.InvariantCulture), float.Parse(by[1], CultureInfo.InvariantCulture));
                break;
            case "mouse":
                Input.Click(new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0));
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                output.Write(Show.Tree(words.Length > 1 ? Find(words[1]) : null));
                break;
            case "board":
                output.Write(Show.Board());
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Engine.quitRequested;
    }

    /// <summary>An NGUI touch: press, release and click, to an active object with an enabled
    /// collider.</summary>
    public static void Click(GameObject go)
    {
        var collider = go.GetComponent<Collider>();
        if (!go.activeInHierarchy || collider == null || !collider.enabled)
            throw new InvalidOperationException(go.name + " cannot be clicked");
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
    }

    /// <summary>A finger's drag: the object moves by (dx, dy) in steps of at most 10 units, a frame
    /// each, with NGUI's OnDrag message for each step.</summary>
    public static void Drag(GameObject go, float dx, float dy)
    {
        int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 10));
        var step = new Vector2(dx / steps, dy / steps);
        for (int i = 0; i < steps; i++)
        {
            go.transform.localPosition += new Vector3(step.x, step.y, 0);
            go.SendMessage("OnDrag", step);
            Engine.Frame();
        }
    }

    /// <summary>Names from a scene root joined by '/'; "Name#k" is the k-th child of that name.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        IEnumerable<Transform> level = Engine.Roots.Select(g => g.transform);
        Transform found = null;
        foreach (string part in parts)
        {
            string name = part;
            int index = 0;
            int hash = part.LastIndexOf('#');
            if (hash > 0) { name = part.Substring(0, hash); index = int.Parse(part.Substring(hash + 1)); }
            var matches = level.Where(t => t.gameObject.name == name).ToList();
            var active = matches.Where(t => t.gameObject.activeSelf).ToList();
            if (hash < 0 && active.Count > 0) matches = active;
            if (index >= matches.Count) throw new ArgumentException("no object " + path);
            found = matches[index];
            level = found.Cast<Transform>();
        }
        return found.gameObject;
    }
}
