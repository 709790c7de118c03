// The start: plays Unity's part for the game's scripts. It registers a builder for every scene and runs the
// commands a player would give (taps, inspector-wired buttons, typing, keys, time, push messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static string BanWords, Stages;

    public static void RegisterScenes()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.slnx")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        BanWords = File.ReadAllText(Path.Combine(root, "assets/BanWords.txt"));
        Stages = File.ReadAllText(Path.Combine(root, "assets/HamBarGarStages.json"));
        Scenes.Register();
    }

    // Runs one command line, then frames until no request is in flight; returns what was printed.
    public static string Execute(string line)
    {
        TextWriter saved = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // Run returns true only for commands that hand work to the game (taps, calls, typing,
            // keys, pushes), so only those are followed by frames until idle; show, wait, quit and
            // errors return false and skip that loop.
            if (Run(line.Trim()))
            {
                Engine.RunUntilIdle();
            }
        }
        finally
        {
            // Restoring in finally means an exception thrown while running the command still gives
            // the console back to the caller.
            Console.SetOut(saved);
        }
        return output.ToString();
    }

    // Returns whether frames should run after the command.
    static bool Run(string line)
    {
        string[] words = Words(line);
        if (words.Length == 0)
        {
            return false;
        }
        // Strips the first n blank-separated runs from the raw line, so the remaining text keeps
        // its own spacing and quotes; for example, "type Name hello  world" gives Rest(2) = "hello
        // world".
        string Rest(int n) => Regex.Replace(line, @"^(\S+\s+){" + n + @"}", "");
        switch (words[0])
        {
            case "show":
                Show();
                return false;
            case "click" when words.Length == 2:
                return Click(words[1]);
            case "call" when words.Length >= 3:
                return Call(words[1], words[2], words.Skip(3).ToArray());
            case "type" when words.Length >= 2:
                return TypeText(words[1], words.Length > 2 ? Rest(2) : "");
            case "key" when words.Length == 2 && words[1] == "escape":
                Engine.PressKey(KeyCode.Escape);
                return true;
            // wait runs the frames itself for the parsed number of seconds and returns false, so
            // Execute adds no idle loop after it.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                return false;
            case "push" when words.Length >= 2:
                // Splits the rest into key=value pairs, where a value runs lazily up to the next "
                // word=" or the end; for example, "push title=Hi there kind=mail" gives {title:
                // "Hi there", kind: "mail"}.
                var data = Regex.Matches(Rest(1), @"(\w+)=(.*?)(?=\s+\w+=|\s*$)").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                Firebase.Messaging.FirebaseMessaging.Deliver(data);
                return true;
            // Typed "quit" lines are caught by Program's loop before Execute; any other line that
            // reaches here prints nothing and runs no frames.
            case "quit":
                return false;
            default:
                return Say("unknown command: " + line + " (show, click, call, type, key escape, wait, push, quit)");
        }
    }

    static bool Say(string message)
    {
        Console.WriteLine(message);
        return false;
    }

    // Words split on blanks; "double quotes" keep blanks inside one word.
    static string[] Words(string line) =>
        Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();

    // --- finding objects: by name (a clone also by its prefab's name), or by the end of its path "A/B/C",
    // with "[i]" for the i-th match; active objects come first.

    static IEnumerable<(GameObject go, string path)> All() => Engine.Roots().SelectMany(r => Walk(r, r.name));

    /// <summary>
    /// Depth-first, parent before children, including inactive objects; each path joins names from
    /// the root with "/".
    /// </summary>
    static IEnumerable<(GameObject go, string path)> Walk(GameObject go, string path)
    {
        yield return (go, path);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            foreach (var item in Walk(child, path + "/" + child.name))
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// For example, "Frame/Text[1]" takes index 1 and matches every object whose last two path
    /// names are Frame and Text (or Text(Clone)); OrderBy is stable, so hierarchy order is kept
    /// within the active group and within the inactive group.
    /// </summary>
    static GameObject Find(string spec)
    {
        int index = 0;
        Match m = Regex.Match(spec, @"^(.*)\[(\d+)\]$");
        if (m.Success)
        {
            spec = m.Groups[1].Value;
            index = int.Parse(m.Groups[2].Value);
        }
        string[] want = spec.Split('/');
        bool Same(string name, string w) => name == w || name == w + "(Clone)";
        var hits = All().Where(x =>
        {
            string[] path = x.path.Split('/');
            int skip = path.Length - want.Length;
            return skip >= 0 && want.Select((w, i) => Same(path[skip + i], w)).All(b => b);
        }).Select(x => x.go).OrderBy(go => go.activeInHierarchy ? 0 : 1).ToList();
        // An index past the matches prints how many were found and returns null, which every
        // command treats as "do nothing, run no frames".
        if (index >= hits.Count)
        {
            Say("no object '" + spec + "'" + (m.Success ? " [" + index + "]" : "") + (hits.Count > 0 ? " (" + hits.Count + " found)" : ""));
            return null;
        }
        return hits[index];
    }

    // --- commands

    static bool Click(string spec)
    {
        GameObject go = Find(spec);
        if (go == null)
        {
            return false;
        }
        // Every click handler on the object gets the tap, each wrapped in its own Engine.Guard
        // call, with an event that carries no EventSystem.
        var handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length == 0)
        {
            return Say("'" + spec + "' takes no taps (no IPointerClickHandler)");
        }
        foreach (IPointerClickHandler handler in handlers)
        {
            Engine.Guard(() => handler.OnPointerClick(new PointerEventData(null)));
        }
        return true;
    }

    static bool TypeText(string spec, string text)
    {
        GameObject go = Find(spec);
        if (go == null)
        {
            return false;
        }
        var field = go.GetComponent<InputField>();
        if (field == null)
        {
            return Say("'" + spec + "' has no InputField");
        }
        // The text is assigned directly; a type command with no text after the name sets an empty
        // string.
        field.text = text;
        return true;
    }

    // A button wired in the inspector: Component.Method with int, float, bool, string, enum (by name) or
    // vector ("x,y") arguments; "GameObject.SetActive true" is the object's own. An IEnumerator result runs
    // as a coroutine on that component; any other result is printed.
    static bool Call(string spec, string member, string[] args)
    {
        GameObject go = Find(spec);
        if (go == null)
        {
            return false;
        }
        int dot = member.LastIndexOf('.');
        if (dot < 0)
        {
            return Say("expected <Component>.<Method>, got '" + member + "'");
        }
        string typeName = member.Substring(0, dot), methodName = member.Substring(dot + 1);
        // A name of "GameObject" targets the object itself; otherwise the first component whose
        // short or full type name matches wins.
        object target = typeName == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
        if (target == null)
        {
            return Say("no component " + typeName + " on '" + spec + "'");
        }
        // Only public instance methods, inherited ones included, are candidates; overloads are
        // chosen below by argument count.
        var methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(mi => mi.Name == methodName).ToList();
        if (methods.Count == 0)
        {
            return Say("no method " + typeName + "." + methodName);
        }
        // Overloads with fewer string parameters are tried first, because Parse accepts any word
        // for a string; with Set(int) and Set(string), "5" reaches Set(int) and "abc" falls
        // through to Set(string).
        foreach (MethodInfo method in methods.Where(mi => mi.GetParameters().Length == args.Length)
            .OrderBy(mi => mi.GetParameters().Count(p => p.ParameterType == typeof(string))))
        {
            ParameterInfo[] ps = method.GetParameters();
            var values = new object[ps.Length];
            // All stops at the first argument that fails to parse, and that overload is skipped
            // for the next one.
            if (!ps.Select((p, i) => Parse(args[i], p.ParameterType, out values[i])).All(ok => ok))
            {
                continue;
            }
            object result = null;
            Engine.Guard(() => result = method.Invoke(target, values));
            if (result is IEnumerator routine)
            {
                ((MonoBehaviour)target).StartCoroutine(routine);
            }
            else if (method.ReturnType != typeof(void))
            {
                // Collections other than strings print their items joined by ", "; void methods
                // print nothing.
                Console.WriteLine("= " + (result is IEnumerable list && !(result is string) ? string.Join(", ", list.Cast<object>()) : result));
            }
            return true;
        }
        return Say("no " + typeName + "." + methodName + " takes (" + string.Join(" ", args) + ")");
    }

    /// <summary>
    /// Returns true only when a value was produced: enum names must match exactly, and types not
    /// listed here always fail.
    /// </summary>
    static bool Parse(string s, System.Type t, out object value)
    {
        var inv = CultureInfo.InvariantCulture;
        value = null;
        if (t == typeof(string)) value = s;
        else if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) value = i;
        else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) value = f;
        else if (t == typeof(bool) && bool.TryParse(s, out bool b)) value = b;
        else if (t.IsEnum && Enum.GetNames(t).Contains(s)) value = Enum.Parse(t, s);
        else if (t == typeof(Vector2) || t == typeof(Vector3))
        {
            // Any part that is not a number becomes NaN and rejects the whole vector; "1,2" gives
            // Vector2(1,2) or Vector3(1,2,0), and extra parts beyond what the type holds are
            // ignored.
            float[] v = s.Split(',').Select(x => float.TryParse(x, NumberStyles.Float, inv, out float n) ? n : float.NaN).ToArray();
            if (v.Length >= 2 && !v.Any(float.IsNaN))
            {
                value = t == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
        }
        return value != null;
    }

    // The active scene, its active objects as a tree (Text "…", InputField […], Image or SpriteRenderer <sprite>
    // with its tint when not white, a playing AudioSource ♪clip; "off" when the component is disabled), and the
    // open popups and messages.
    static void Show()
    {
        var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject root in Engine.Roots())
        {
            Tree(root, 0, sb);
        }
        // Each layer lists only its active direct children, each with the first Text found under
        // it.
        foreach (string tag in new[] { "UI_Popup", "UI_Message" })
        {
            GameObject layer = GameObject.FindGameObjectWithTag(tag);
            var open = layer == null ? new List<string>() : Enumerable.Range(0, layer.transform.childCount)
                .Select(i => layer.transform.GetChild(i).gameObject).Where(g => g.activeInHierarchy)
                .Select(g => g.name + (g.GetComponentInChildren<Text>() is Text t ? " \"" + Esc(t.text) + "\"" : "")).ToList();
            sb.Append(tag == "UI_Popup" ? "popups: " : "messages: ").Append(open.Count == 0 ? "(none)" : string.Join(", ", open)).Append('\n');
        }
        Console.Write(sb.ToString());
    }

    static void Tree(GameObject go, int depth, StringBuilder sb)
    {
        // Returning at an inactive object skips its whole subtree, so show lists only what is
        // active in the hierarchy.
        if (!go.activeInHierarchy)
        {
            return;
        }
        // Indents two spaces per depth level, so children appear nested under their parent's line.
        sb.Append(' ', depth * 2).Append(go.name);
        foreach (Component c in go.GetComponents<Component>())
        {
            string off = c is Behaviour b && !b.enabled ? " off" : "";
            if (c is Text t) sb.Append(" \"").Append(Esc(t.text)).Append('"').Append(off);
            else if (c is InputField f) sb.Append(" [").Append(Esc(f.text)).Append(']').Append(off);
            else if (c is Image i) sb.Append(Drawn(i.sprite, i.color)).Append(off);
            else if (c is SpriteRenderer r) sb.Append(Drawn(r.sprite, r.color)).Append(off);
            else if (c is AudioSource a && a.isPlaying) sb.Append(" ♪").Append(a.clip.name).Append(a.mute ? " mute" : "").Append(off);
        }
        sb.Append('\n');
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Tree(go.transform.GetChild(i).gameObject, depth + 1, sb);
        }
    }

    static string Drawn(Sprite s, Color c) => " <" + (s == null ? "none" : s.name == "" ? "sprite" : s.name) + ">" + Tint(c);

    static string Tint(Color c)
    {
        // The colour is compared as bytes, so opaque white prints nothing, while for example
        // Color(1,0,0,1) prints " #FF0000FF".
        Color32 c32 = c;
        return c32.r == 255 && c32.g == 255 && c32.b == 255 && c32.a == 255 ? "" : $" #{c32.r:X2}{c32.g:X2}{c32.b:X2}{c32.a:X2}";
    }

    /// <summary>
    /// Null becomes empty, and newlines become \n so each object stays on one output line.
    /// </summary>
    static string Esc(string s) => (s ?? "").Replace("\n", "\\n");
}
