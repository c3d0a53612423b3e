/*
 * Exercises battle controls through ann's joystick (EasyTouch), view pad (TouchAear) and buttons,
 * checking both screens and the server log. Positions, angles and fields come from Player.Get and
 * Position. WalkTo, Aim, ShootAt and Fight turn targets into drags, at five units per degree of
 * turn and a push of 60 for walking. Fight slices time as Together does, so ben keeps running
 * while ann shoots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class CombatTests
{
    const string Hud = "Root/Canvas/Panel";
    const string Items = Hud + "/UiItemPanel";

    /// <summary>
    /// Reflection reads y because the Euler value comes from the separately loaded engine assembly.
    /// </summary>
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
        // Only z is compared, since a straight-up drag moves ben along +z. Half a push held one
        // second must cover 3.5 to 4.6; the full push then adds 5 to 6 over the same time.
        float walked = p.Position("Player_ben")[2] - start[2];
        Assert.InRange(walked, 3.5f, 4.6f);
        q.Run($"drag {Items}/EasyTouch 0 100", "wait 1", $"release {Items}/EasyTouch", "wait 0.2");
        p.Run("wait 1");
        Assert.InRange(p.Position("Player_ben")[2] - start[2] - walked, 5f, 6f);
        // While ben walks, his forward push drives his walk blend on ann's screen.
        q.Start($"drag {Items}/EasyTouch 0 50", "wait 1");
        Assert.True(p.WaitUntil(() => ((Dictionary<string, float>)p.Get("Player_ben/Character_RichMale(Clone)", "Animator", "floats")).GetValueOrDefault("Ve") > 0.4f, 2));
        q.Run($"release {Items}/EasyTouch", "wait 0.2");

        // ben turns left across north: on ann's screen he turns the short way round, never through the south.
        q.Start($"drag {Items}/TouchAear -100 0", "wait 2");
        var yaws = new List<float>();
        for (int i = 0; i < 20; i++) { p.Run("wait 0.1"); yaws.Add(Y(p.Get("Player_ben", "Transform", "eulerAngles"))); }
        q.Run("wait 0.1");
        Assert.All(yaws, y => Assert.False(y > 1 && y < 339, $"yaw {y}"));
        Assert.InRange(yaws.Last(), 339f, 341f);

        p.Run($"drag {Items}/TouchAear 100 0", "wait 0.1");
        // A drag of 100 turns ann to about 20 degrees, the five units per degree that Aim relies
        // on.
        Assert.InRange(Y(p.Get("Player_ann", "Transform", "eulerAngles")), 19.5f, 20.5f);
        p.Run($"click {Items}/JumpButton", "wait 0.5");
        Assert.True(server.Logs("MsgJump {\"id\":\"ann\""));

        float eye = p.Position("Player_ann/Point")[1];
        p.Run($"click {Items}/SquatButton", "wait 0.5");
        Assert.InRange(eye - p.Position("Player_ann/Point")[1], 0.19f, 0.21f);
        p.Run($"click {Items}/SquatButton", "wait 0.5");

        p.Run($"click {Items}/AimButton", "wait 0.5");
        Assert.Matches("CamerPosition[^\\n]*\\n\\s+Main Camera", p.Show("Player_ann"));
        Assert.DoesNotContain("Up", p.Show($"{Hud}/UiIcon/CenterPoin"));
        p.Run($"click {Items}/AimButton", "wait 0.2");
        Assert.Contains("Up", p.Show($"{Hud}/UiIcon/CenterPoin"));

        q.Run($"press {Items}/FireButton", "wait 1");
        Assert.Contains("Bullet_Bullet(Clone)", q.Show("Bullet_Bullet(Clone)"));
        // Reads ben's magazine as ann's client holds it. It must drop below 25 after a second of
        // fire and reach 0 after 2.5 s more. It must be back at 30 within two seconds of release,
        // matching the server's reload message.
        int Magazine() => (int)p.Get("Gunben", "BaseWepen", "courBullets");
        Assert.True(p.WaitUntil(() => Magazine() < 25, 2));
        q.Run("wait 2.5", $"release {Items}/FireButton");
        Assert.True(p.WaitUntil(() => Magazine() == 0, 2));
        q.Run("wait 2");
        Assert.True(p.WaitUntil(() => Magazine() == 30, 2));
        Assert.True(server.Logs("MsgReAmoon {\"id\":\"ben\",\"number\":30"));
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
        // Standing near (-46, -104) adds a Wepen_Bt button to the weapon list.
        WalkTo(p, -46, -104);
        Assert.Contains("Wepen_Bt(Clone)", p.Show(Buttons));
        p.Run($"click {Buttons}/Wepen_Bt(Clone)");
        Assert.True(p.WaitUntil(() => p.Show("Player_ann").Contains("Wepen_C(Clone)")));
        Assert.Matches("Gunann[^\\n]*\\n\\s+Wepen_A\\(Clone\\)", p.Show("Gunann"));
        Assert.True(q.WaitFor("Player_ann", "Wepen_C(Clone)"));
        Assert.Matches("Gunann[^\\n]*\\n\\s+Wepen_A\\(Clone\\)", q.Show("Gunann"));
        p.Run($"click {Items}/AimButton", "wait 0.5");
        Assert.Contains("ScopCamera", p.Show("ScopCamera"));
        p.Run($"click {Items}/AimButton", "wait 0.2");

        // Standing 2.1 s on the ammo point near (-30, -100) adds 120 to myAmoon.
        int ammo = (int)p.Get("Player_ann", "CtrlCharacter", "myAmoon");
        WalkTo(p, -30, -100);
        p.Run("wait 2.1");
        Assert.Equal(ammo + 120, (int)p.Get("Player_ann", "CtrlCharacter", "myAmoon"));

        // ben walks onto the ammo point and off again while ann stays on it: her refill goes on.
        float[] b = p.Position("Player_ben");
        float dx = -30 - b[0], dz = -100 - b[2], d = (float)Math.Sqrt(dx * dx + dz * dz);
        q.Start($"drag {Items}/EasyTouch {dx / d * 60:0.###} {dz / d * 60:0.###}", $"wait {d / 4:0.##}",
            $"drag {Items}/EasyTouch {-dx / d * 60:0.###} {-dz / d * 60:0.###}", $"wait {d / 4:0.##}", $"release {Items}/EasyTouch");
        // ben spends d/4 seconds on each leg, so ann waits d/2 + 1 to cover both with a second
        // spare. q.Run then blocks until ben's queue is empty before her ammo is read again.
        p.Run($"wait {d / 2 + 1:0.##}");
        q.Run("wait 0.1");
        p.Run("wait 0.5");
        ammo = (int)p.Get("Player_ann", "CtrlCharacter", "myAmoon");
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
        // An empty input must send nothing.
        Assert.DoesNotContain("MsgTalkMassage", server.Log);
        p.Run($"type {Chat}/ShowPos/CurPos/InputField 一起上", $"click {Chat}/ShowPos/CurPos/SendBt");
        Assert.True(p.WaitFor("Text [Text \"一起上:我\"]"));
        q.Run("wait 1");
        string other = q.Show(Chat);
        Assert.Contains("Text [Text \"ann:一起上\"]", other);
        Assert.Matches("HidePos[^\\n]*\\n\\s+CurPos[^\\n]*\\n\\s+Button \\[Button\\]\\n\\s+Image", other);
    }

    static float Distance(float[] a, float[] b) => (float)Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[2] - b[2]) * (a[2] - b[2]));

    /// <summary>Turns the player, then tilts the view, until the view's centre points at the object.</summary>
    static void Aim(Player p, string target)
    {
        for (int i = 0; i < 3; i++)
        {
            float[] eye = p.Position("Player_ann/Point/Main Camera"), at = p.Position(target);
            if (at == null) return;
            double want = Math.Atan2(at[0] - eye[0], at[2] - eye[2]) * 180 / Math.PI;
            double turn = (want - Y(p.Get("Player_ann", "Transform", "eulerAngles")) + 540) % 360 - 180;
            p.Run($"drag {Items}/TouchAear {turn * 5:0.###} 0");
        }
        float[] pivot = p.Position("Player_ann/Point"), to = p.Position(target);
        object euler = p.Get("Player_ann/Point/Main Camera", "Transform", "eulerAngles");
        // The camera's x angle is wrapped the same way; down is the angle below level from Point
        // to the target. Pitch 0 and a target 1 lower at 10 away give down ≈ 5.7 and a drag of
        // about −28.6.
        double pitch = ((float)euler.GetType().GetField("x").GetValue(euler) + 540) % 360 - 180;
        double down = Math.Atan2(pivot[1] - to[1], Distance(pivot, to)) * 180 / Math.PI;
        p.Run($"drag {Items}/TouchAear 0 {(pitch - down) * 5:0.###}");
    }

    /// <summary>
    /// A monster is dead when its object is gone or its BaseMonster curHp is at most zero.
    /// </summary>
    static bool Dead(Player p, string monster) => p.Position(monster) == null || (float)p.Get(monster, "BaseMonster", "curHp") <= 0;

    /// <summary>Aims at the object and holds fire until its monster is dead or the seconds pass.</summary>
    static void ShootAt(Player p, string target, float seconds)
    {
        Aim(p, target);
        p.Run($"press {Items}/FireButton");
        // A path such as "1/Head" is cut at the slash to name the monster.
        p.WaitUntil(() => Dead(p, target.Split('/')[0]), seconds);
        p.Run($"release {Items}/FireButton");
    }

    /// <summary>Both players run side by side; the first shoots the nearest monster in reach, until done or the seconds pass.</summary>
    static bool Fight(Player p, OtherPlayer q, float seconds, Func<bool> done)
    {
        for (float t = 0; t < seconds && !done(); t += 2)
        {
            q.Start("wait 2");
            // Takes the names "0" to "13" that are not dead, which skips names with no object; the
            // nearest by horizontal distance wins.
            string near = Enumerable.Range(0, 14).Select(i => i.ToString()).Where(n => !Dead(p, n))
                .OrderBy(n => Distance(p.Position(n), p.Position("Player_ann"))).FirstOrDefault();
            // Get returns null when FortGolem is absent, so a value marks a golem. A golem is shot
            // at its Body from up to 30, any other monster at the Head from up to 12.
            bool golem = near != null && p.Get(near, "FortGolem", "maxHp") != null;
            if (near != null && Distance(p.Position(near), p.Position("Player_ann")) < (golem ? 30 : 12))
                ShootAt(p, near + (golem ? "/Body" : "/Head"), 2);
            else p.Run("wait 2");
            // ShootAt can end early; this still blocks until ben has finished his two seconds.
            q.Run("wait 0.1");
        }
        return done();
    }

    [Fact]
    public void MissileHurtsMonstersOnceACooldownAndHealAddsUpToMax()
    {
        using var server = new Server();
        var (p, q) = BattleTests.TwoInBattle(server, "ContenItem(Clone)[2]");
        using var _ = q;
        p.WaitFor("EasyTouch", 3);
        // ben steps about a metre left and uses his skill; the server must log it while his hp is
        // still full.
        q.Run("wait 2", $"drag {Items}/EasyTouch -100 0", "wait 0.24", $"release {Items}/EasyTouch", $"click {Items}/SkillBt", "wait 0.2");
        p.Run("wait 0.3");
        Assert.True(server.Logs("\"id\":\"ben\",\"protoName\":\"MsgFireSkill\""));
        float max = (float)p.Get("Player_ben", "SyncCharacter", "hp");
        Assert.Equal(max, (float)p.Get("Player_ben", "SyncCharacter", "curHp"));

        Assert.True(BattleTests.Together(p, q, 60, () => Distance(p.Position("0"), p.Position("Player_ann")) < 3));
        // Two skill clicks half a second apart give two MsgFireSkill lines from ann. The hit on
        // monster 0 must log hp 120 and damage 80.
        p.Run($"drag {Items}/TouchAear 0 -50", $"click {Items}/SkillBt", "wait 0.5", $"click {Items}/SkillBt", "wait 0.1");
        Assert.Equal(2, Regex.Matches(server.Log, "\"id\":\"ann\",\"protoName\":\"MsgFireSkill\"").Count);
        Assert.True(q.WaitFor("Skill_Missle(Clone)", "Skill_Missle(Clone)"));
        Assert.True(p.WaitFor("Fx_Expose(Clone)", 4));
        Assert.True(server.Logs("MsgHit {\"id\":\"ann\",\"targetNumber\":0,\"hp\":120.0,\"damage\":80.0"));

        // Once ben is hurt (and alive), he runs out of the monsters' reach and heals.
        Assert.True(BattleTests.Together(p, q, 60, () =>
            !(bool)p.Get("Player_ben", "SyncCharacter", "isDide") && (float)p.Get("Player_ben", "SyncCharacter", "curHp") < max));
        q.Run($"drag {Items}/EasyTouch 0 100", "wait 2");
        p.Run("wait 0.5");
        float hurt = (float)p.Get("Player_ben", "SyncCharacter", "curHp");
        Assert.True(hurt < max);
        q.Run($"click {Items}/SkillBt", "wait 0.2");
        // SpinWait counts real milliseconds, not game time, since only the server log is read.
        // Four MsgFireSkill lines from ben are required.
        Assert.True(SpinWait.SpinUntil(() => Regex.Matches(server.Log, "\"id\":\"ben\",\"protoName\":\"MsgFireSkill\"").Count == 4, 3000));
        p.Run("wait 0.3");
        // The heal adds 30 up to max: with max 100 and hurt 85 the expected hp is 100, and with
        // hurt 50 it is 80.
        Assert.Equal(Math.Min(max, hurt + 30), (float)p.Get("Player_ben", "SyncCharacter", "curHp"));
    }

    [Fact]
    public void ShootingKillsMonstersWaveByWaveToVictory()
    {
        using var server = new Server();
        var (p, q) = BattleTests.TwoInBattle(server);
        using var _ = q;
        p.WaitFor("EasyTouch", 3);
        // The nearer monster (1) arrives first: it dies to head shots.
        Assert.True(BattleTests.Together(p, q, 60, () => Distance(p.Position("1"), p.Position("Player_ann")) < 12));
        ShootAt(p, "1/Head", 8);
        Assert.True(server.Logs("\"damage\":32.0"));
        p.Run("wait 0.5");
        q.Run("wait 1");
        Assert.Contains("MykillNumber [Text \"1\"]", p.Show("Root/Canvas/Panel"));
        Assert.Single(Regex.Matches(p.Show("Root/Canvas/Panel/MapPanel"), "Lmap_Enmy"));
        Assert.Contains("EnmyNumberText [Text \"1\"]", q.Show("Root/Canvas/Panel"));

        // The other is shot in the foot.
        Assert.True(BattleTests.Together(p, q, 60, () => Distance(p.Position("0"), p.Position("Player_ann")) < 12));
        // Fires up to five single shots at monster 0's foot, each a 0.02 s press then 0.2 s rest,
        // stopping once damage 10 is logged.
        for (int shot = 0; shot < 5 && !server.Log.Contains("\"damage\":10.0"); shot++)
        {
            Aim(p, "0/Foot");
            p.Run($"press {Items}/FireButton", "wait 0.02", $"release {Items}/FireButton", "wait 0.2");
        }
        Assert.True(server.Logs("\"damage\":10.0"));
        // The next wave comes while the big map is open: its markers go on the map and stay there.
        p.Run("click Root/Canvas/Panel/ExpandMapBt");
        // Fight runs until the server logs MsgRequlTime for wave 1. The wave's three markers must
        // show on the expanded map and stay three on the small one.
        Assert.True(Fight(p, q, 60, () => server.Log.Contains("MsgRequlTime {\"wave\":1")));
        Assert.True(p.WaitUntil(() => Regex.Matches(p.Show("Root/Canvas/Panel/ExpandMapPanel"), "Lmap_Enmy").Count == 3));
        p.Run("click Root/Canvas/Panel/ReduceMapBt", "wait 0.1");
        Assert.Equal(3, Regex.Matches(p.Show("Root/Canvas/Panel/MapPanel"), "Lmap_Enmy").Count);

        // Fights for up to 1000 seconds, until the victory text shows. The server must log result
        // 1, and back in the room no Lock(Clone) is left.
        Assert.True(Fight(p, q, 1000, () => p.Show().Contains("你和你的队友们取得了胜利")));
        Assert.True(server.Logs("MsgBattleResult {\"result\":1"));
        p.Run("click Root/Canvas/Tip/Panel_Result(Clone)/BgImage/ReRoom");
        Assert.True(p.WaitFor("Panel_RoomPanel(Clone)", 5));
        p.Run("wait 1");
        Assert.DoesNotContain("Lock(Clone)", p.Show("Root/Canvas/Panel/Panel_RoomPanel(Clone)"));
    }
}
