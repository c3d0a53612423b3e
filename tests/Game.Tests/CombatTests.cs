using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CombatTests
{
    const string Hud = "Root/Canvas/Panel";
    const string Items = Hud + "/UiItemPanel";

    static float Y(object euler) => (float)euler.GetType().GetField("y").GetValue(euler);

    [Fact]
    public void ControlsMoveTurnJumpSquatAimFireAndReloadInSync()
    {
        using var server = new Server();
        var (p, q) = BattleTests.TwoInBattle(server);
        using var _ = q;
        p.WaitFor("EasyTouch", 3);
        q.Run("wait 2");

        float[] start = p.Position("Player_ben");
        q.Run($"drag {Items}/EasyTouch 0 50", "wait 1", $"release {Items}/EasyTouch", "wait 0.2");
        p.Run("wait 1");
        float walked = p.Position("Player_ben")[2] - start[2];
        Assert.InRange(walked, 3.5f, 4.6f);
        q.Run($"drag {Items}/EasyTouch 0 100", "wait 1", $"release {Items}/EasyTouch", "wait 0.2");
        p.Run("wait 1");
        Assert.InRange(p.Position("Player_ben")[2] - start[2] - walked, 5f, 6f);

        p.Run($"drag {Items}/TouchAear 100 0", "wait 0.1");
        Assert.InRange(Y(p.Get("Player_ann", "Transform", "eulerAngles")), 19.5f, 20.5f);
        p.Run($"click {Items}/JumpButton", "wait 0.5");
        Assert.Contains("MsgJump {\"id\":\"ann\"", server.Log);

        float eye = p.Position("Player_ann/Point")[1];
        p.Run($"click {Items}/SquatButton", "wait 0.5");
        Assert.InRange(eye - p.Position("Player_ann/Point")[1], 0.19f, 0.21f);
        p.Run($"click {Items}/SquatButton", "wait 0.5");

        p.Run($"click {Items}/AimButton", "wait 0.5");
        Assert.Contains("CamerPosition\n                              Main Camera", p.Show("Player_ann"));
        Assert.DoesNotContain("Up", p.Show($"{Hud}/UiIcon/CenterPoin"));
        p.Run($"click {Items}/AimButton", "wait 0.2");
        Assert.Contains("Up", p.Show($"{Hud}/UiIcon/CenterPoin"));

        q.Run($"press {Items}/FireButton", "wait 1");
        Assert.Contains("Bullet_Bullet(Clone)", q.Show("Bullet_Bullet(Clone)"));
        p.Run("wait 0.3");
        Assert.InRange((int)p.Get("Gunben", "BaseWepen", "courBullets"), 16, 22);
        q.Run("wait 2.5", $"release {Items}/FireButton");
        p.Run("wait 0.5");
        Assert.Equal(0, (int)p.Get("Gunben", "BaseWepen", "courBullets"));
        q.Run("wait 2");
        p.Run("wait 0.5");
        Assert.Equal(30, (int)p.Get("Gunben", "BaseWepen", "courBullets"));
        Assert.Contains("MsgReAmoon {\"id\":\"ben\",\"number\":30", server.Log);
    }

    /// <summary>Walks the player's character to (x, z) with the joystick, walking speed 4.</summary>
    static void WalkTo(Player p, float x, float z)
    {
        float[] at = p.Position("Player_ann");
        float dx = x - at[0], dz = z - at[2], d = (float)Math.Sqrt(dx * dx + dz * dz);
        p.Run($"drag {Items}/EasyTouch {dx / d * 60:0.###} {dz / d * 60:0.###}", $"wait {d / 4:0.##}", $"release {Items}/EasyTouch", "wait 0.1");
    }

    [Fact]
    public void GroundWeaponsSwapOnBothScreensAndAmmoPointRefills()
    {
        using var server = new Server();
        var (p, q) = BattleTests.TwoInBattle(server);
        using var _ = q;
        p.WaitFor("EasyTouch", 3);
        const string Buttons = Items + "/WepenList/Viewport/Content";
        WalkTo(p, -46, -104);
        Assert.Contains("Wepen_Bt(Clone)", p.Show(Buttons));
        p.Run($"click {Buttons}/Wepen_Bt(Clone)", "wait 0.5");
        Assert.Contains("Wepen_C(Clone)", p.Show("Player_ann"));
        Assert.Contains("Gunann\n  Wepen_A(Clone)", p.Show("Gunann"));
        q.Run("wait 0.5");
        Assert.Contains("Wepen_C(Clone)", q.Show("Player_ann"));
        Assert.Contains("Gunann\n  Wepen_A(Clone)", q.Show("Gunann"));
        p.Run($"click {Items}/AimButton", "wait 0.5");
        Assert.Contains("ScopCamera", p.Show("ScopCamera"));
        p.Run($"click {Items}/AimButton", "wait 0.2");

        int ammo = (int)p.Get("Player_ann", "CtrlCharacter", "myAmoon");
        WalkTo(p, -30, -100);
        p.Run("wait 2.1");
        Assert.Equal(ammo + 120, (int)p.Get("Player_ann", "CtrlCharacter", "myAmoon"));
    }

    [Fact]
    public void ChatSlidesInAndShowsLinesOnBothScreens()
    {
        using var server = new Server();
        var (p, q) = BattleTests.TwoInBattle(server);
        using var _ = q;
        const string Chat = Hud + "/MassagePanel";
        p.Run($"click {Chat}/HidePos/CurPos/Button", "wait 0.5");
        Assert.Contains("ShowPos\n    CurPos", p.Show(Chat));
        p.Run($"click {Chat}/ShowPos/CurPos/SendBt", "wait 0.5");
        Assert.DoesNotContain("MsgTalkMassage", server.Log);
        p.Run($"type {Chat}/ShowPos/CurPos/InputField 一起上", $"click {Chat}/ShowPos/CurPos/SendBt");
        Assert.True(p.WaitFor("Text [Text \"一起上:我\"]"));
        q.Run("wait 0.5");
        string other = q.Show(Chat);
        Assert.Contains("Text [Text \"ann:一起上\"]", other);
        Assert.Contains("HidePos\n    CurPos\n      Button [Button]\n        Image", other);
    }
}
