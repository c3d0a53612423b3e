/*
 * Drives the account screens of an in-process client against a server process, using
 * path-addressed click and type commands. RegisterAccount and LogIn fill the register and login
 * panels. NewPlayer chains them, dismissing the tip in between, to bring a new account to the main
 * panel for other test classes. Each client first waits for the connection text.
 */
using System.IO;
using Xunit;

public class AccountTests
{
    const string Login = "Root/Canvas/Panel/Panel_LoginPanel(Clone)";
    const string Register = "Root/Canvas/Panel/Panel_RegisterPanel(Clone)";
    const string Tip = "Root/Canvas/Tip/Panel_TipPanel(Clone)";

    /// <summary>
    /// Returns once the tip panel exists, whatever it says. Callers read the outcome with Show(Tip)
    /// and must click its button before the next attempt.
    /// </summary>
    static void RegisterAccount(Player p, string id, string pw, string repeat)
    {
        // The repeat field is quoted with a space before the closing quote, so that space stays
        // part of the object name being looked up.
        p.Run($"click {Login}/RegisterBtn", $"type {Register}/IdInputField {id}", $"type {Register}/PwInputField {pw}",
            $"type \"{Register}/RepInputField \" {repeat}", $"click {Register}/RegisterBtn");
        p.WaitFor("Panel_TipPanel(Clone)");
    }

    internal static void LogIn(Player p, string id, string pw, string button = "LoginBtn")
    {
        // Counting first means login lines already in the log can't end the wait. Only a new one
        // does, within WaitUntil's default five seconds of game time.
        int before = p.Count("登录");
        p.Run($"type {Login}/IdInputField {id}", $"type \"{Login}/PwInputField \" {pw}", $"click {Login}/{button}");
        p.WaitUntil(() => p.Count("登录") > before);
    }

    /// <summary>Registers and logs in a new account through the screens, up to the main scene.</summary>
    internal static Player NewPlayer(Server server, string id, params string[] args)
    {
        var p = new Player(server.Port, args);
        p.WaitFor("连接服务器成功");
        RegisterAccount(p, id, "pw", "pw");
        p.Run($"click {Tip}/Button", "wait 0.1");
        LogIn(p, id, "pw");
        p.WaitFor("Panel_Main(Clone)", 2);
        return p;
    }

    [Fact]
    public void RegisterChecksFieldsAndRefusesTakenId()
    {
        using var server = new Server();
        var p = new Player(server.Port);
        p.WaitFor("连接服务器成功");
        RegisterAccount(p, "", "", "");
        Assert.Contains("用户名和密码不能为空", p.Show(Tip));
        p.Run($"click {Tip}/Button", "wait 0.1");
        p.Run($"type {Register}/IdInputField alice", $"type {Register}/PwInputField a", $"type \"{Register}/RepInputField \" b", $"click {Register}/RegisterBtn", "wait 0.1");
        Assert.Contains("两次输入的密码不同", p.Show(Tip));
        p.Run($"click {Tip}/Button", "wait 0.1", $"type \"{Register}/RepInputField \" a", $"click {Register}/RegisterBtn");
        Assert.True(p.WaitFor("注册成功"));
        p.Run("wait 0.1");
        Assert.Contains("连接服务器成功", p.Show(Login));
        p.Run($"click {Tip}/Button", "wait 0.1");
        RegisterAccount(p, "alice", "a", "a");
        Assert.Contains("该账号已被注册", p.Show(Tip));
    }

    [Fact]
    public void LogInRefusesWrongPasswordThenLoadsMainScene()
    {
        using var server = new Server();
        var p = NewPlayer(server, "bob");
        Assert.Contains("欢迎你bob", p.Show("GameMain"));
        p.Run("wait 0.5");
        Assert.Contains("MainSceneInit", p.Show());
        var q = new Player(server.Port);
        q.WaitFor("连接服务器成功");
        LogIn(q, "bob", "wrong");
        Assert.Contains("登录失败", q.Show("GameMain"));
        Assert.Contains("账号或密码错误", q.Show("GameMain"));
        Assert.Contains("Panel_LoginPanel(Clone)", q.Show());
    }

    [Fact]
    public void GuestIsWarnedThenLockedOutAndTimeIsKept()
    {
        using var server = new Server();
        NewPlayer(server, "guest");
        // playTime=3530 starts the guest 70 seconds short of the 3600 the prefs must hold at the
        // end. No warning text may show for 8 seconds of game time, and the one starting with 59
        // must follow within 3 more.
        var p = new Player(server.Port, "playTime=3530");
        p.WaitFor("连接服务器成功");
        LogIn(p, "guest", "pw", "Tourest");
        Assert.False(p.WaitFor("秒后你将被强制退出", 8));
        Assert.True(p.WaitFor("59秒后你将被强制退出", 3));
        p.Run("wait 62");
        Assert.True(p.HasQuit());
        Assert.True(server.Logs("MsgLockTourCount"));
        // Cuts playTime out of the prefs JSON text after the key, up to the next comma, newline or
        // brace, and parses it in the current culture.
        Assert.True(float.Parse(File.ReadAllText(p.PrefsFile).Split("\"playTime\": ")[1].Split(',', '\n', '}')[0]) >= 3600);

        var again = new Player(p.PrefsFile, server.Port);
        again.WaitFor("连接服务器成功");
        Assert.Contains("gettime", again.Output);
        LogIn(again, "guest", "pw", "Tourest");
        Assert.Contains("登录失败", again.Show("GameMain"));
    }

    [Fact]
    public void LostConnectionShowsPanelAndReconnects()
    {
        // No using here: the server is killed mid-test to cut the link, and its port is kept so a
        // new server can take it before the reconnect click.
        var server = new Server();
        int port = server.Port;
        var p = NewPlayer(server, "carol");
        server.Dispose();
        p.Run("wait 3.1");
        Assert.Contains("Panel_NetTipPanel(Clone)", p.Show("Root/Canvas/Tip"));
        using var again = new Server(port);
        p.Run("click Root/Canvas/Tip/Panel_NetTipPanel(Clone)/Button");
        Assert.True(p.WaitUntil(() => !p.Show().Contains("Panel_NetTipPanel")));
        Assert.Contains("MsgReConnect", again.Log);
    }

    [Fact]
    public void SecondLogInKicksTheFirst()
    {
        using var server = new Server();
        var p = NewPlayer(server, "dave");
        using var other = new OtherPlayer(server.Port);
        other.Run("wait 2", $"type {Login}/IdInputField dave", $"type \"{Login}/PwInputField \" pw", $"click {Login}/LoginBtn", "wait 1");
        Assert.True(p.WaitFor("你的账号已在其它设备登录"));
    }
}
