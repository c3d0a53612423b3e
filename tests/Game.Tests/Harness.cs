using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A server stand-in (the game's, or the identity check), started as its own process on a free port.</summary>
public sealed class Server : IDisposable
{
    public readonly int Port;
    readonly Process process;
    readonly StringBuilder log = new StringBuilder();
    public string Log { get { lock (log) return log.ToString(); } }

    /// <summary>Whether the text shows in the log within two seconds.</summary>
    public bool Logs(string text) => SpinWait.SpinUntil(() => Log.Contains(text), 2000);

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public Server(int port = 0, string project = "GameServer")
    {
        Port = port == 0 ? FreePort() : port;
        string dll = Path.Combine(Repo.Root, "stubs", project, "bin", Repo.Configuration, "net10.0", project + ".dll");
        process = Repo.Start(dll, Port.ToString(), line => { lock (log) log.AppendLine(line); });
        for (int i = 0; i < 100 && !Log.Contains("listening"); i++) Thread.Sleep(50);
    }

    public void Dispose() { try { process.Kill(true); } catch (InvalidOperationException) { } }
}

public static class Repo
{
    public static readonly string Here = AppContext.BaseDirectory;
    public static readonly string Configuration = new DirectoryInfo(Here).Parent.Name;
    public static readonly string Root = Path.GetFullPath(Path.Combine(Here, "..", "..", "..", "..", ".."));

    public static Process Start(string dll, string args, Action<string> onLine, string workDir = null)
    {
        var info = new ProcessStartInfo("dotnet", $"\"{dll}\" {args}")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            UseShellExecute = false, StandardOutputEncoding = Encoding.UTF8, WorkingDirectory = workDir ?? Path.GetTempPath(),
        };
        var p = Process.Start(info);
        p.OutputDataReceived += (s, e) => { if (e.Data != null) onLine(e.Data); };
        p.ErrorDataReceived += (s, e) => { if (e.Data != null) onLine(e.Data); };
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        return p;
    }
}

/// <summary>
/// A player stand-in driven in this process, on fresh copies of the engine and game assemblies, so
/// that each test starts the client anew as the player program does.
/// </summary>
public sealed class Player
{
    sealed class Context : AssemblyLoadContext
    {
        static readonly string[] own = { "UnityEngine", "Assembly-CSharp", "Player", "Newtonsoft.Json" };
        protected override Assembly Load(AssemblyName name) =>
            own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(Repo.Here, name.Name + ".dll")) : null;
    }

    readonly StringWriter output = new StringWriter();
    readonly Context context = new Context();
    readonly object player;
    readonly MethodInfo run, show;
    public readonly string PrefsFile;

    public Player(int port, params string[] args) : this(Path.GetTempFileName(), port, args) { }

    public Player(string prefsFile, int port, params string[] args)
    {
        PrefsFile = prefsFile;
        if (new FileInfo(prefsFile).Length == 0) File.WriteAllText(prefsFile, "{}");
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefsFile);
        Type type = context.LoadFromAssemblyPath(Path.Combine(Repo.Here, "Player.dll")).GetType("UnityPlayer");
        var all = new[] { "serverIp=127.0.0.1", "serverPort=" + port }.Concat(args).ToArray();
        player = Activator.CreateInstance(type, all, TextWriter.Synchronized(output));
        run = type.GetMethod("Run");
        show = type.GetMethod("Show");
        HasQuit = () => (bool)type.GetProperty("HasQuit").GetValue(player);
    }

    public readonly Func<bool> HasQuit;

    /// <summary>A member of a component (or of the transform) on the object at the path, read from the running game.</summary>
    public object Get(string path, string component, string member)
    {
        Type goType = context.Assemblies.First(a => a.GetName().Name == "UnityEngine").GetType("UnityEngine.GameObject");
        object go = goType.GetMethod("Find").Invoke(null, new object[] { path });
        if (go == null) return null;
        Type ct = context.Assemblies.SelectMany(a => a.GetTypes()).First(t => t.Name == component);
        object c = goType.GetMethod("GetComponent", new[] { typeof(Type) }).Invoke(go, new object[] { ct });
        if (c == null) return null;
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = ct; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, all | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(c);
            PropertyInfo pr = t.GetProperty(member, all | BindingFlags.DeclaredOnly);
            if (pr != null) return pr.GetValue(c);
        }
        throw new ArgumentException(member);
    }

    /// <summary>The world position (x, y, z) of the object at the path.</summary>
    public float[] Position(string path)
    {
        object v = Get(path, "Transform", "position");
        if (v == null) return null;
        return new[] { "x", "y", "z" }.Select(n => (float)v.GetType().GetField(n).GetValue(v)).ToArray();
    }
    public string Output => output.ToString();
    public void Run(params string[] commands) { foreach (string c in commands) run.Invoke(player, new object[] { c }); }
    public string Show(string path = null) => (string)show.Invoke(player, new object[] { path });

    /// <summary>Runs frames until the text shows on screen or in the log, or the seconds of game time pass.</summary>
    public bool WaitFor(string text, float seconds = 5) => WaitUntil(() => Show().Contains(text) || Output.Contains(text), seconds);

    public bool WaitUntil(Func<bool> done, float seconds = 5)
    {
        for (float t = 0; t < seconds && !done(); t += 0.1f) Run("wait 0.1");
        return done();
    }

    public int Count(string text) => Output.Split(text).Length - 1;
}

/// <summary>A second player stand-in, as its own process, fed commands on its standard input.</summary>
public sealed class OtherPlayer : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    int marks;
    public string Output { get { lock (output) return output.ToString(); } }

    public OtherPlayer(int port, params string[] args)
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "{}");
        string dll = Path.Combine(Repo.Here, "Player.dll");
        var all = new[] { "serverIp=127.0.0.1", "serverPort=" + port }.Concat(args);
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        // The second player runs in a locale that writes decimals with a comma.
        string lang = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        process = Repo.Start(dll, string.Join(" ", all), line => { lock (output) output.AppendLine(line); });
        Environment.SetEnvironmentVariable("LANG", lang);
    }

    /// <summary>Runs the commands and waits until the player has done them all.</summary>
    public void Run(params string[] commands)
    {
        Start(commands);
        string mark = "Mark" + ++marks;
        Start("show " + mark);
        for (int i = 0; i < 6000 && !Output.Contains(mark); i++) Thread.Sleep(50);
    }

    /// <summary>Hands the commands over and goes on while the player runs them.</summary>
    public void Start(params string[] commands)
    {
        foreach (string c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Flush();
    }

    /// <summary>Registers a new account and logs it in, through the screens.</summary>
    public void Join(string id)
    {
        const string login = "Root/Canvas/Panel/Panel_LoginPanel(Clone)", register = "Root/Canvas/Panel/Panel_RegisterPanel(Clone)";
        Run("wait 2", $"click {login}/RegisterBtn", $"type {register}/IdInputField {id}", $"type {register}/PwInputField pw",
            $"type \"{register}/RepInputField \" pw", $"click {register}/RegisterBtn", "wait 1.5",
            "click Root/Canvas/Tip/Panel_TipPanel(Clone)/Button", "wait 0.1",
            $"type {login}/IdInputField {id}", $"type \"{login}/PwInputField \" pw", $"click {login}/LoginBtn", "wait 3");
    }

    /// <summary>Runs frames until `show PATH` holds the text, or the seconds of game time pass.</summary>
    public bool WaitFor(string path, string text, float seconds = 5)
    {
        for (float t = 0; t < seconds; t += 0.5f)
        {
            if (Show(path).Contains(text)) return true;
            Run("wait 0.5");
        }
        return Show(path).Contains(text);
    }

    /// <summary>What `show PATH` prints now.</summary>
    public string Show(string path)
    {
        int from = Output.Length;
        Run($"show \"{path}\"");
        return Output.Substring(from);
    }

    public void Dispose() { try { process.Kill(true); } catch (InvalidOperationException) { } }
}

/// <summary>Sends messages to the server stand-in as a bare client would, for input the screens can't make.</summary>
public static class Wire
{
    public static void Send(int port, params MsgBase[] msgs)
    {
        using var client = new TcpClient("127.0.0.1", port);
        foreach (MsgBase msg in msgs)
        {
            byte[] name = MsgBase.EncodingName(msg), body = MsgBase.Encode(msg);
            int len = name.Length + body.Length;
            client.GetStream().Write(new[] { (byte)(len % 256), (byte)(len / 256) }.Concat(name).Concat(body).ToArray());
        }
        Thread.Sleep(300);
    }
}
