// Stand-in for Unity's player, the host program: stores key=value arguments in PlayerPrefs, loads
// the first scene (StartScene), then runs frames only inside the commands it is given, one a line:
// wait, click, type, press, release, drag, key, keyup, show. The log goes to its output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnityPlayer
{
    readonly TextWriter output;
    public bool HasQuit => Application.hasQuit;

    public UnityPlayer(string[] args, TextWriter output)
    {
        this.output = output;
        Debug.logger = line => { lock (output) output.WriteLine(line); };
        // A frame takes at least 5 ms of real time (game time runs 4 times as fast), so that
        // replies from the network arrive between frames as they would in a real game.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Engine.betweenFrames = () =>
        {
            int left = 5 - (int)clock.ElapsedMilliseconds;
            Thread.Sleep(Math.Max(left, 0));
            clock.Restart();
        };
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (eq <= 0) continue;
            string key = arg.Substring(0, eq), value = arg.Substring(eq + 1);
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) PlayerPrefs.SetInt(key, n);
            else PlayerPrefs.SetString(key, value);
        }
        GC.KeepAlive(typeof(GameMain).Assembly);
        Engine.LoadScene("StartScene");
    }

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        var player = new UnityPlayer(args, Console.Out);
        string line;
        while (!player.HasQuit && (line = Console.ReadLine()) != null)
        {
            player.Run(line);
        }
        Application.Quit();
    }

    /// <summary>Splits a command line into words; a word may be quoted to hold spaces ("Main Camera").</summary>
    static List<string> Words(string line, int max)
    {
        var words = new List<string>();
        int i = 0;
        while (i < line.Length && words.Count < max - 1)
        {
            while (i < line.Length && line[i] == ' ') i++;
            if (i >= line.Length) break;
            int end;
            if (line[i] == '"') { end = line.IndexOf('"', i + 1); if (end < 0) end = line.Length; words.Add(line.Substring(i + 1, end - i - 1)); i = end + 1; }
            else { end = line.IndexOf(' ', i); if (end < 0) end = line.Length; words.Add(line.Substring(i, end - i)); i = end; }
        }
        if (i < line.Length) words.Add(line.Substring(Math.Min(i + 1, line.Length)));
        return words;
    }

    /// <summary>Runs one command.</summary>
    public void Run(string line)
    {
        if (HasQuit || string.IsNullOrWhiteSpace(line)) return;
        List<string> w = Words(line.Trim('\r'), line.StartsWith("type ") ? 3 : 8);
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
                case "click":
                    Button button = Find(w[1])?.GetComponent<Button>();
                    if (button == null || !button.enabled) Print($"click: no enabled button at {w[1]}");
                    else button.onClick.Invoke();
                    break;
                case "type":
                    InputField input = Find(w[1])?.GetComponent<InputField>();
                    if (input == null) Print($"type: no input field at {w[1]}");
                    else input.text = w.Count > 2 ? w[2] : "";
                    break;
                case "press": Pointer<IPointerDownHandler>(w[1], h => h.OnPointerDown(new PointerEventData())); break;
                case "release": Pointer<IPointerUpHandler>(w[1], h => h.OnPointerUp(new PointerEventData())); break;
                case "drag":
                    var delta = new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture));
                    Pointer<IDragHandler>(w[1], h => h.OnDrag(new PointerEventData { delta = delta }));
                    break;
                case "key": Input.Press(Enum.Parse<KeyCode>(w[1])); break;
                case "keyup": Input.Release(Enum.Parse<KeyCode>(w[1])); break;
                case "show": Print(Show(w.Count > 1 ? w[1] : null)); break;
                default: Print($"unknown command: {w[0]}"); break;
            }
        }
        catch (Exception e) when (!(e is OutOfMemoryException))
        {
            Print($"{w[0]}: {e.Message}");
        }
    }

    void Print(string text) { lock (output) output.WriteLine(text); }

    /// <summary>GameObject.Find, where a name may also end in [N]: the Nth active child of that name.</summary>
    static GameObject Find(string path)
    {
        if (!path.Contains('[')) return GameObject.Find(path);
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : part;
            int n = m.Success ? int.Parse(m.Groups[2].Value) : 0;
            var candidates = t == null ? Engine.Roots().Select(g => g.transform) : t.Cast<Transform>();
            t = candidates.Where(c => c.name == name && c.gameObject.activeSelf).Skip(n).FirstOrDefault();
            if (t == null) return null;
        }
        return t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    void Pointer<T>(string path, Action<T> call)
    {
        GameObject go = Find(path);
        T[] handlers = go == null ? new T[0] : go.GetComponents<T>();
        if (handlers.Length == 0) Print($"no {typeof(T).Name} at {path}");
        foreach (T h in handlers)
        {
            try { call(h); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>The active tree under a path (every root when none), with texts, fills, button flags and positions.</summary>
    public string Show(string path = null)
    {
        var sb = new StringBuilder();
        string F(float f, string format) => f.ToString(format, CultureInfo.InvariantCulture);
        void Walk(Transform t, int depth, bool ui)
        {
            if (!t.gameObject.activeSelf) return;
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            ui |= t.GetComponent<Canvas>() != null;
            Vector3 p = ui ? t.localPosition : t.position;
            if (!ui) sb.Append($" @({F(p.x, "F1")}, {F(p.y, "F1")}, {F(p.z, "F1")}) yaw {F(t.eulerAngles.y, "0.#")}");
            else if (p.x != 0 || p.y != 0) sb.Append($" @({F(p.x, "F1")}, {F(p.y, "F1")})");
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text text: sb.Append($" [Text \"{text.text}\"]"); break;
                    case InputField field: sb.Append($" [InputField \"{field.text}\"]"); break;
                    case Image image: sb.Append($" [Image fill={image.fillAmount.ToString(CultureInfo.InvariantCulture)}{(image.sprite != null ? " " + image.sprite.name : "")}]"); break;
                    case Button button: sb.Append(button.enabled ? " [Button]" : " [Button disabled]"); break;
                }
            }
            sb.AppendLine();
            foreach (Transform child in t) Walk(child, depth + 1, ui);
        }
        if (path == null) foreach (GameObject root in Engine.Roots()) Walk(root.transform, 0, false);
        else
        {
            GameObject go = Find(path);
            if (go == null) return $"show: nothing active at {path}";
            Walk(go.transform, 0, go.GetComponentInParent<Canvas>() != null);
        }
        return sb.ToString().TrimEnd();
    }
}
