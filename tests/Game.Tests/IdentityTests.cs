/*
 * Drives a client through the identity panel, which checks a real name and id against a separate
 * id-check server. It covers inputs the client rejects, a remote mismatch, and a success the game
 * server saves. It then shows that a repeat identity needs no new web call and that a verified
 * account is not asked again.
 */
using Xunit;

public class IdentityTests
{
    const string Panel = "Root/Canvas/Panel/Panel_Identifi(Clone)";

    /// <summary>
    /// Fills both fields and presses the check button; the short wait lets the tip or panel change
    /// before the caller asserts.
    /// </summary>
    static void Check(Player p, string name, string idcard)
    {
        p.Run($"type {Panel}/Bgimage/Name {name}", $"type {Panel}/Bgimage/Id {idcard}", $"click {Panel}/Bgimage/CheckBt", "wait 0.1");
    }

    /// <summary>
    /// Registers a new account whose client is pointed at the id-check server's port, then waits
    /// until the not-verified notice has appeared.
    /// </summary>
    static Player Unverified(Server server, Server idCheck, string id)
    {
        var p = AccountTests.NewPlayer(server, id, "eidHost=http://127.0.0.1:" + idCheck.Port);
        Assert.True(p.WaitFor("抱歉 你还未实名认证"));
        p.Run("wait 0.1");
        return p;
    }

    [Fact]
    public void RealNameCheckThroughWebThenServerRecord()
    {
        using var server = new Server();
        using var idCheck = new Server(0, "IdCheck");
        var p = Unverified(server, idCheck, "jack");
        Assert.Contains("Panel_Identifi(Clone)", p.Show());
        // Empty fields, a non-Chinese name and an invalid id are each rejected in the client, so
        // none of them reaches the id-check server.
        Check(p, "", "");
        Assert.Contains("名字和身份证不能为空", p.Show("GameMain"));
        Check(p, "Jack", "11010119900307803X");
        Assert.Contains("名字必须是中文", p.Show("GameMain"));
        Check(p, "张三", "110101199003078031");
        Assert.Contains("输入的身份证无效", p.Show("GameMain"));
        Check(p, "王五", "440301199506151232");
        Assert.True(p.WaitFor("抱歉 你的身份信息不符合 请检查后重试"), p.Output + server.Log + idCheck.Log);
        // This log entry shows the web check was reached and answered with a mismatch for the
        // valid-looking pair.
        Assert.Contains("\"res\":\"2\"", idCheck.Log);
        p.Run("click Root/Canvas/Tip/Panel_TipPanel(Clone)/Button", "wait 0.1");
        Check(p, "张三", "11010119900307803X");
        Assert.True(p.WaitFor("你通过了实名认证"));
        p.Run("wait 0.1");
        Assert.DoesNotContain("Panel_Identifi", p.Show());
        Assert.True(server.Logs("MsgSaveIdentfi"));
        Assert.DoesNotContain("北京市东城区", server.Log);

        var q = Unverified(server, idCheck, "kim");
        // Split gives one more piece than there are POSTs, so comparing counts before and after
        // shows that verifying an identity already on record makes no further web call.
        int webCalls = idCheck.Log.Split("POST").Length;
        Check(q, "张三", "11010119900307803X");
        Assert.True(q.WaitFor("你通过了实名认证"));
        Assert.Equal(webCalls, idCheck.Log.Split("POST").Length);

        var r = Unverified(server, idCheck, "lee");
        Check(r, "王五", "11010119900307803X");
        Assert.True(r.WaitFor("抱歉 你的身份信息不符合 请检查后重试"));

        // A fresh client logging in as jack gets no identity panel or notice, so the earlier
        // verification was kept by the server.
        var again = new Player(server.Port);
        again.WaitFor("连接服务器成功");
        AccountTests.LogIn(again, "jack", "pw");
        again.Run("wait 2");
        Assert.DoesNotContain("Panel_Identifi", again.Show());
        Assert.DoesNotContain("还未实名认证", again.Output + again.Show());
    }
}
