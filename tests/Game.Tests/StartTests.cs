/*
 * Checks what the login screen shows with no server listening and with a bare TCP listener.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

public class StartTests
{
    const string Login = "Root/Canvas/Panel/Panel_LoginPanel(Clone)";

    [Fact]
    public void WithoutServerLoginScreenReportsFailureTipAndLostConnection()
    {
        var player = new Player(Server.FreePort());
        Assert.True(player.WaitFor("抱歉连接服务器失败", 1));
        player.Run($"click {Login}/LoginBtn", "wait 0.1");
        // The empty-credentials tip is raised locally, before the lost-connection panel appears
        // after a few seconds.
        Assert.Contains("用户名和密码不能为空", player.Show("Root/Canvas/Tip"));
        Assert.DoesNotContain("Panel_NetTipPanel", player.Show());
        player.Run("wait 3");
        Assert.Contains("Panel_NetTipPanel(Clone)", player.Show("Root/Canvas/Tip"));
    }

    [Fact]
    public void WithListenerTitleReportsConnected()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // A listener that only accepts connections is enough for the connected title.
        var player = new Player(((IPEndPoint)listener.LocalEndpoint).Port);
        Assert.True(player.WaitFor("连接服务器成功", 2));
        listener.Stop();
    }
}
