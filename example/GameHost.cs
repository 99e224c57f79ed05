// The start: does what Unity's player does for the game (loads the first scene, runs frames, passes
// taps, key presses and button clicks on) and prints the scene tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
    /// <summary>
    /// Seconds per simulated frame; Tap and Key advance each of their frames by this step, and the
    /// runs of frames after commands use it as their step.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>Loads the first scene, as the player does at launch, and runs its first frames.</summary>
    public static void Start()
    {
        // The score server starts and the config file is published before any scene is built.
        Servers.ScoreServer.Start();
        Servers.ConfigServer.PublishFile(DDJni.GetAppVersion(), "1", AppContext.BaseDirectory + "Resources/appconfig.json");
        // This must come before LoadLevel, because Install gives EngineHost the scene list and the
        // SceneTable.Build loader that loading a level goes through.
        SceneTable.Install();
        Application.LoadLevel("singleMain");
        // A zero-length frame comes first, then half a second of frames at FrameTime steps; "load"
        // repeats the same sequence.
        EngineHost.Frame(0f);
        EngineHost.Run(0.5f, FrameTime);
    }

    /// <summary>Runs one typed line; returns false on quit.</summary>
    public static bool Execute(string line, Action<string> print)
    {
        // Empty entries are dropped, so "  wait   2 " gives ["wait", "2"], and a blank line
        // returns true without running any frame.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "wait":
                // The argument is parsed with the invariant culture, so "0.5" reads the same under
                // any locale; with no argument one second of frames runs.
                EngineHost.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f, FrameTime);
                break;
            case "tap":
                Tap();
                break;
            case "key":
                // Enum.TryParse with no ignore-case flag is case-sensitive, so the name must match
                // a KeyCode member exactly, as in "Escape".
                if (words.Length < 2 || !Enum.TryParse(words[1], out KeyCode key))
                {
                    print("usage: key KEY (W, A, D, Escape, ...)");
                    return true;
                }
                Key(key);
                break;
            case "click":
                if (words.Length < 2)
                {
                    print("usage: click PATH | click OBJECT METHOD [ARG]");
                    return true;
                }
                // Two words press the Button at a scene path; three or four call a public method
                // by reflection, with an optional argument; either way half a second of frames
                // follows so the handler's effects show up.
                print(words.Length == 2 ? Press(words[1]) : Click(words[1], words[2], words.Length > 3 ? words[3] : null));
                EngineHost.Run(0.5f, FrameTime);
                break;
            case "type":
                if (words.Length < 2)
                {
                    print("usage: type OBJECT [TEXT]");
                    return true;
                }
                // The text is every word after the object name, rejoined with single spaces; "type
                // Name hello   world" types "hello world", and "type Name" types an empty string.
                print(TypeText(words[1], string.Join(" ", words, 2, words.Length - 2)));
                EngineHost.Run(0.1f, FrameTime);
                break;
            case "load":
                Application.LoadLevel(words[1]);
                EngineHost.Frame(0f);
                EngineHost.Run(0.5f, FrameTime);
                break;
            case "show":
                // This branch, the usage messages and the default return before the error loop, so
                // queued engine errors wait for the next command that runs frames.
                print(Tree());
                return true;
            case "quit":
                EngineHost.Quit();
                return false;
            default:
                print("commands: wait N | tap | key KEY | click PATH | click OBJECT METHOD [ARG] | type OBJECT [TEXT] | load SCENE | show | quit");
                return true;
        }
        // Exceptions that EngineHost collected during the frames are printed and then cleared, so
        // each one appears only under the command that caused it.
        foreach (Exception e in EngineHost.Errors)
        {
            print("error: " + e.GetType().Name + ": " + e.Message);
        }
        EngineHost.Errors.Clear();
        return true;
    }

    /// <summary>A touch on the screen: began, then ended on the next frame.</summary>
    public static void Tap()
    {
        // Only the phase is set; Began on one frame and Ended on the next gives scripts that poll
        // touches a complete tap.
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Began });
        EngineHost.Frame(FrameTime);
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Ended });
        EngineHost.Frame(FrameTime);
    }

    /// <summary>A key press: down for one frame, then let go.</summary>
    public static void Key(KeyCode key)
    {
        // The key is held down for exactly one frame and up on the following one.
        EngineHost.SetKey(key, true);
        EngineHost.Frame(FrameTime);
        EngineHost.SetKey(key, false);
        EngineHost.Frame(FrameTime);
    }

    /// <summary>Typing into the named object's input field.</summary>
    public static string TypeText(string objectName, string text)
    {
        GameObject go = FindAny(objectName);
        // Array.Find with an "is" test takes the first component that is an InputField or a
        // subclass of it.
        InputField field = go == null ? null : Array.Find(go.GetComponents<Component>(), c => c is InputField) as InputField;
        if (field == null)
        {
            return "no input field " + objectName;
        }
        field.text = text;
        return "typed \"" + text + "\" into " + objectName;
    }

    /// <summary>A tap on the Button of the object at that path: its onClick listeners run.</summary>
    public static string Press(string path)
    {
        // Passing true includes inactive objects, so a button in a hidden panel is found and
        // refused rather than reported missing.
        List<Transform> all = new List<Transform>();
        foreach (GameObject root in EngineHost.Roots)
        {
            all.AddRange(root.GetComponentsInChildren<Transform>(true));
        }
        // The leading "/" on both sides makes matches end at a name boundary: "popBox/ok" matches
        // "Canvas/popBox/ok", but "ok" does not match "Canvas/bookButton/took".
        List<Transform> matches = all.FindAll(t => ("/" + PathOf(t)).EndsWith("/" + path));
        // An active match is preferred; otherwise the first match of any state is taken, so an
        // identical path in a hidden copy does not block the visible one.
        Transform found = matches.Find(t => t.gameObject.activeInHierarchy) ?? (matches.Count > 0 ? matches[0] : null);
        Button button = found == null ? null : Array.Find(found.GetComponents<Component>(), c => c is Button) as Button;
        if (button == null)
        {
            return "no button " + path;
        }
        // Beyond activity in the hierarchy, SceneTable.CanPress requires activeSelf and that every
        // Button beneath the object is enabled and interactable.
        if (!found.gameObject.activeInHierarchy || !SceneTable.CanPress(found.gameObject))
        {
            return "refused " + path + ": the button is hidden, disabled or not interactable";
        }
        button.onClick.Invoke();
        return "pressed " + path;
    }

    static string PathOf(Transform t)
    {
        // Builds the path recursively from the root down, for example "Canvas/popBox/ok".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>What a UI button's OnClick does: calls the (public) handler on the named object.</summary>
    public static string Click(string objectName, string method, string arg)
    {
        GameObject go = FindAny(objectName);
        if (go == null)
        {
            return "no object " + objectName;
        }
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            // Each script's type chain is walked from the concrete class up to, but not including,
            // MonoBehaviour, looking only at public instance methods each level declares itself;
            // the first script and level with that name wins.
            for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m == null)
                {
                    continue;
                }
                // The press check runs only once a method is found, so an unknown name reports "no
                // method" rather than "refused".
                if (!SceneTable.CanClick(script, method))
                {
                    return "refused " + objectName + "." + method + ": its button is hidden, disabled or not interactable";
                }
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                try
                {
                    // Only a single parameter gets a value: an enum is parsed by name, and
                    // anything else goes through Convert.ChangeType. "click Canvas OnDiff 2"
                    // passes the int 2; a missing ARG makes the conversion throw, which leads to
                    // the usage message.
                    if (ps.Length == 1)
                    {
                        args[0] = ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, arg) : Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture);
                    }
                }
                catch (SystemException)
                {
                    // For an enum parameter the usage lists its member names joined with "|"; for
                    // any other type it shows "N".
                    return "usage: click " + objectName + " " + method + " " + (ps[0].ParameterType.IsEnum ? string.Join("|", Enum.GetNames(ps[0].ParameterType)) : "N");
                }
                m.Invoke(script, args);
                return "clicked " + objectName + "." + method;
            }
        }
        return "no method " + method + " on " + objectName;
    }

    /// <summary>The active object of that name, or its path, anywhere in the scene.</summary>
    public static GameObject FindAny(string name)
    {
        // GameObject.Find returns only active objects; the fallback search also requires
        // activeInHierarchy, so an inactive object is never returned.
        GameObject go = GameObject.Find(name);
        if (go != null)
        {
            return go;
        }
        foreach (GameObject root in EngineHost.Roots)
        {
            Transform found = Search(root.transform, name);
            if (found != null)
            {
                return found.gameObject;
            }
        }
        return null;
    }

    static Transform Search(Transform t, string name)
    {
        // The search is depth-first: a node is checked before its children, and each child's whole
        // subtree is searched before its next sibling.
        if (t.name == name && t.gameObject.activeInHierarchy)
        {
            return t;
        }
        foreach (Transform child in t)
        {
            Transform found = Search(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>The scene tree: names, active state, texts and images.</summary>
    public static string Tree()
    {
        // Program diffs these lines between commands, so each printed line stands for one object
        // and its marks.
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(Application.loadedLevelName).Append('\n');
        foreach (GameObject root in EngineHost.Roots)
        {
            Print(root.transform, 0, sb);
        }
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        // Two spaces are added per depth; "(off)" reflects only activeSelf, so the children of an
        // off object print without the mark even though they are hidden too.
        sb.Append(' ', depth * 2).Append(go.name);
        if (!go.activeSelf)
        {
            sb.Append(" (off)");
        }
        // Each component adds at most one mark, checked in order: Text, TextMesh, ArtText, an
        // Image with a sprite, then any other MonoBehaviour by type name. An Image without a
        // sprite therefore prints as <Image>.
        foreach (Component c in go.GetComponents<Component>())
        {
            Text text = c as Text;
            TextMesh mesh = c as TextMesh;
            Image image = c as Image;
            ArtText art = c as ArtText;
            if (text != null)
            {
                sb.Append(" \"").Append(text.text).Append('"');
            }
            else if (mesh != null)
            {
                sb.Append(" \"").Append(mesh.text).Append('"');
            }
            else if (art != null)
            {
                sb.Append(" \"").Append(art.text).Append('"');
            }
            else if (image != null && image.sprite != null)
            {
                sb.Append(" [").Append(image.sprite.name).Append(']');
            }
            else if (c is MonoBehaviour)
            {
                sb.Append(" <").Append(c.GetType().Name).Append('>');
            }
        }
        sb.Append('\n');
        foreach (Transform child in t)
        {
            Print(child, depth + 1, sb);
        }
    }
}
