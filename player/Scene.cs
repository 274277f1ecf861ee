// The host's part of a scene: Unity would load the scene file and its scene script; this builds
// what the scene held, adds the script, runs frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps no fields of its own. Start calls Engine.Reset before building, so each Start begins a
/// fresh scene, and Find, Tree and Execute then work on whatever Engine holds.
/// </summary>
public static class Scene
{
    /// <summary>Builds the scene's objects, adds the scene script (EditScene or GameScene) and runs the first frame.</summary>
    public static MonoBehaviour Start(string script)
    {
        // The script is looked up by type name in the assembly that defines EffectWidget, so the
        // argument must match a type name exactly. Anything that is not a MonoBehaviour is
        // refused.
        Type type = typeof(EffectWidget).Assembly.GetType(script);
        if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) throw new ArgumentException("no scene script " + script);
        // The reset comes after the name check, so a bad name throws before the current scene is
        // torn down.
        Engine.Reset();
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        GameObject canvas = new GameObject("Canvas");
        RectTransform rect = canvas.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(1536, 2048);
        canvas.AddComponent<Canvas>().Fit();
        canvas.AddComponent<GraphicRaycaster>();
        GameObject background = Child(canvas, "BackGround");
        background.AddComponent<Image>();
        background.AddComponent<Button>();
        GameObject cut = Child(canvas, "CutScreen");
        cut.AddComponent<Image>().color = Color.black;
        cut.AddComponent<CanvasGroup>().alpha = 0;
        cut.SetActive(false);
        // The scene script gets its own root object and is added only once the camera and canvas
        // exist. The frame after it runs before Start returns, so the first typed command meets a
        // scene that has already had one frame.
        MonoBehaviour scene = (MonoBehaviour)new GameObject(script).AddComponent(type);
        Engine.Frame();
        return scene;
    }
    /// <summary>
    /// With anchors spanning 0 to 1 and a zero sizeDelta, the child fills its parent exactly.
    /// SetParent with false keeps the child's local values as they are.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        RectTransform rt = go.AddComponent<RectTransform>();
        rt.SetParent(parent.transform, false);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    /// <summary>A path with '/' is exact from a root; a bare name is the first object of that name, active ones first.
    /// A name in a path may end in [n] for the n-th (from 0) of the objects of that name there.</summary>
    public static GameObject Find(string path)
    {
        // With a slash, the lookup walks one level at a time. "Canvas/Row[1]/Button" takes the
        // first root named Canvas, then its second child named Row, then that child's first child
        // named Button. Any missing step gives null.
        if (path.Contains("/"))
        {
            IEnumerable<Transform> level = Engine.Roots().Select(r => r.transform);
            Transform found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                string name = part;
                int n = 0;
                int open = part.LastIndexOf('[');
                // For "Row[2]", open is 3 and the digits are "2". Because open must be above 0, a
                // part starting with '[' is read as a plain name. A part whose brackets hold no
                // number is also kept whole, with n back at 0.
                if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out n)) name = part.Substring(0, open);
                found = level.Where(t => t.name == name).Skip(n).FirstOrDefault();
                if (found == null) return null;
                level = Enumerable.Range(0, found.childCount).Select(found.GetChild);
            }
            return found.gameObject;
        }
        // A bare name prefers an object that is active in the hierarchy, then falls back to a
        // hidden one. It gives null when no object has that name.
        List<GameObject> all = Engine.AllObjects().Where(g => g.name == path).ToList();
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
    }

    private static GameObject Need(string path)
    {
        GameObject go = Find(path);
        if (go == null) throw new ArgumentException("no object " + path);
        return go;
    }
    private static T Need<T>(string path) where T : Component
    {
        T c = Need(path).GetComponent<T>();
        if (c == null) throw new ArgumentException(path + " has no " + typeof(T).Name);
        return c;
    }
    private static void Reachable(GameObject go)
    {
        string why = UnityEngine.EventSystems.Pointer.Blocked(go);
        if (why != null) throw new ArgumentException(why);
    }
    /// <summary>
    /// Invariant culture makes "0.5" parse the same in every locale. Text that is not a number
    /// throws FormatException, which the command loop reports as an error.
    /// </summary>
    private static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Splits a command line into words; "double quotes" keep spaces inside a word.</summary>
    public static List<string> Words(string line)
    {
        List<string> words = new List<string>();
        StringBuilder w = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            // A quote sets any, so "" yields an empty word. A quote left unclosed keeps the rest
            // of the line in one word. `type Name "a b"  c` gives type, Name, a b, c.
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any) words.Add(w.ToString());
                w.Clear();
                any = false;
            }
            else { w.Append(c); any = true; }
        }
        if (any) words.Add(w.ToString());
        return words;
    }

    /// <summary>Runs one command, then one frame. Returns false for quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A command missing its arguments throws ArgumentOutOfRangeException from the list indexer
        // when it reads w[1] and onward.
        List<string> w = Words(line);
        if (w.Count == 0) return true;
        switch (w[0])
        {
            case "quit":
                return false;
            // tree only prints, so it returns without running a frame.
            case "tree":
                Tree(w.Count > 1 ? Need(w[1]) : null, output);
                return true;
            case "click":
                {
                    GameObject go = Need(w[1]);
                    // Blocked returns a reason when the object can't be reached, and that reason
                    // becomes the error. The check runs before any input is sent, so a refused
                    // command changes nothing.
                    Reachable(go);
                    UnityEngine.EventSystems.Pointer.Click(go);
                    break;
                }
            case "type":
                {
                    InputField field = Need<InputField>(w[1]);
                    Reachable(field.gameObject);
                    // The words after the field name are joined with single spaces, so `type Name
                    // hi   there` enters "hi there". Quoting keeps the inner spaces.
                    field.text = string.Join(" ", w.Skip(2));
                    field.EndEdit();
                    break;
                }
            case "drag":
                {
                    GameObject go = Need(w[1]);
                    Reachable(go);
                    // The start point is used only when both of its numbers are given. Otherwise
                    // it is zero.
                    Vector2 from = w.Count > 5 ? new Vector2(Num(w[4]), Num(w[5])) : Vector2.zero;
                    UnityEngine.EventSystems.Pointer.Drag(go, new Vector2(Num(w[2]), Num(w[3])), 10, Engine.Frame, from);
                    break;
                }
            case "choose":
                {
                    Dropdown d = Need<Dropdown>(w[1]);
                    Reachable(d.gameObject);
                    d.value = int.Parse(w[2]);
                    break;
                }
            case "slide":
                {
                    Slider s = Need<Slider>(w[1]);
                    Reachable(s.gameObject);
                    s.value = Num(w[2]);
                    break;
                }
            case "key":
                Input.PressKey(w[1]);
                break;
            case "contact":
                // The kind of contact defaults to "enter" when it is not given.
                Physics2D.ReportContact(Need(w[1]), Need(w[2]), w.Count > 3 ? w[3] : "enter");
                break;
            // wait lets Engine.Wait advance time and returns before the extra frame that other
            // commands get.
            case "wait":
                Engine.Wait(Num(w[1]));
                return true;
            default:
                throw new ArgumentException("unknown command " + w[0] + " (tree, click, type, drag, choose, slide, key, contact, wait, quit)");
        }
        // Every command that sends input ends here, with exactly one frame after it.
        Engine.Frame();
        return true;
    }

    /// <summary>Prints the objects under the root (every root when null): name, state and what each component shows.</summary>
    public static void Tree(GameObject root, TextWriter output)
    {
        foreach (GameObject r in root == null ? Engine.Roots().ToList() : new List<GameObject> { root }) Print(r, 0, output);
    }
    private static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
    private static void Print(GameObject go, int depth, TextWriter output)
    {
        // Each level of depth indents by two spaces.
        StringBuilder s = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        if (!go.activeSelf) s.Append(" (hidden)");
        Transform t = go.transform;
        // A UI object shows its anchoredPosition and rect size; any other object shows its local
        // position. F rounds to two places and drops trailing zeros, so 12.345 prints as "12.35"
        // and 3 prints as "3".
        if (t is RectTransform rt)
            s.Append(" pos (").Append(F(rt.anchoredPosition.x)).Append(", ").Append(F(rt.anchoredPosition.y))
             .Append(") size (").Append(F(rt.rect.width)).Append(", ").Append(F(rt.rect.height)).Append(")");
        else s.Append(" at (").Append(F(t.localPosition.x)).Append(", ").Append(F(t.localPosition.y)).Append(")");
        // Angle and scale are printed only when they differ from the defaults. Scale prints its x
        // part alone.
        if (t.localEulerAngles.z != 0) s.Append(" angle ").Append(F(t.localEulerAngles.z));
        if (t.localScale != Vector3.one) s.Append(" scale ").Append(t.localScale.x.ToString("0.####", CultureInfo.InvariantCulture));
        // Transform is left out because its values are already printed above.
        List<string> comps = go.GetComponents<Component>().Where(c => !(c is Transform)).Select(Engine.Describe).ToList();
        if (comps.Count > 0) s.Append(" [").Append(string.Join("; ", comps)).Append("]");
        output.WriteLine(s);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i).gameObject, depth + 1, output);
    }
}
