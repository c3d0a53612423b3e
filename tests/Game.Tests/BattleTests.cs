/*
 * Brings two clients into one battle: ann in-process as Player, ben as an OtherPlayer process,
 * both from RoomTests.TwoInRoom. TwoInBattle readies ben, starts as ann and waits for two enemies.
 * Together then advances both in two-second slices, since ben only runs while commands are queued
 * for him. Checks read each screen dump and the server log.
 */
using System.Text.RegularExpressions;
using Xunit;

public class BattleTests
{
    const string Room = "Root/Canvas/Panel/Panel_RoomPanel(Clone)";
    const string Hud = "Root/Canvas/Panel";
    const string Result = "Root/Canvas/Tip/Panel_Result(Clone)/BgImage";

    /// <summary>ann and ben in a room; ben ready, ann starts; both in the battle scene.</summary>
    public static (Player, OtherPlayer) TwoInBattle(Server server, string benPicks = null)
    {
        var (p, q) = RoomTests.TwoInRoom(server);
        // Quoted because the content path holds a space; ben picks before readying, with a second
        // to spare.
        if (benPicks != null) q.Run($"click \"{Room}/CharacterPanel/Scroll View/Viewport/Content/{benPicks}\"", "wait 1");
        q.Run($"click {Room}/StartBt", "wait 1");
        p.Run("wait 0.5", $"click {Room}/StartBt");
        // Start, not Run: ben runs four seconds in his process while ann's frames advance below,
        // so both enter the battle. An enemy count of 2 marks ann's arrival.
        q.Start("wait 4");
        p.WaitFor("EnmyNumberText [Text \"2\"]", 6);
        p.Run("wait 0.1");
        return (p, q);
    }

    /// <summary>Runs both players side by side for the seconds of game time, or until the text shows on the first.</summary>
    public static bool Together(Player p, OtherPlayer q, float seconds, string until) =>
        Together(p, q, seconds, () => p.Show().Contains(until) || p.Output.Contains(until));

    /// <summary>
    /// Each slice queues two seconds for ben, then runs ann for up to two seconds or until the
    /// check passes. Run("wait 0.1") then blocks until ben has worked off his queue, so neither
    /// drifts a slice ahead. 120 seconds means at most 60 slices; success returns at once.
    /// </summary>
    public static bool Together(Player p, OtherPlayer q, float seconds, System.Func<bool> until)
    {
        for (float t = 0; t < seconds; t += 2)
        {
            q.Start("wait 2");
            bool done = p.WaitUntil(until, 2);
            q.Run("wait 0.1");
            if (done) return true;
        }
        return false;
    }

    /// <summary>
    /// Captures the HpImage fill in the row whose NameText is the name. The class [0-9.E-] also
    /// admits exponent forms such as 1E-05, read with the invariant culture's dot. A full bar,
    /// fill=1, gives 1f.
    /// </summary>
    static float Fill(string show, string name) =>
        float.Parse(Regex.Match(show, $"NameText \\[Text \"{name}\"\\]\\s+NumberImage \\[Image fill=1 number_\\d\\]\\s+HpImage \\[Image fill=([0-9.E-]+)\\]").Groups[1].Value,
            System.Globalization.CultureInfo.InvariantCulture);

    [Fact]
    public void EnterShowsPlayersWeaponsWaveMapAndHud()
    {
        using var server = new Server();
        var (p, q) = TwoInBattle(server);
        using var _ = q;
        string hud = p.Show(Hud);
        Assert.Contains("Wepen_A(Clone)", p.Show("Player_ann"));
        Assert.Contains("Wepen_A(Clone)", p.Show("Player_ben"));
        Assert.Contains("Wepen_C(Clone)", p.Show("GroundWepen2"));
        Assert.Contains("EnmyNumberText [Text \"2\"]", hud);
        Assert.Equal(2, Regex.Matches(hud, "Lmap_Enmy\\(Clone\\)").Count);
        Assert.Contains("Lmap_Player2(Clone)", hud);
        Assert.Matches("PlayerMapIf_2\\(Clone\\)[^\\n]*\\n\\s+Name \\[Text \"ben\"\\]", hud);
        Assert.Equal(1f, Fill(hud, "ben"));
        Assert.Contains("CenterPoin", hud);
        Assert.True(p.WaitFor("EasyTouch", 3));
        Assert.DoesNotContain("Fade", p.Show(Hud));
        Assert.Contains("MapPanel\n    Map", hud);
        p.Run($"click {Hud}/ExpandMapBt", "wait 0.1");
        Assert.Contains("ExpandMapPanel\n    Map", p.Show(Hud));
        p.Run($"click {Hud}/ReduceMapBt", "wait 0.1");
        Assert.Contains("MapPanel\n    Map", p.Show(Hud));
        Assert.Contains("Player_ann", q.Show("Player_ann"));
        Assert.Contains("EnmyNumberText [Text \"2\"]", q.Show(Hud));

        // A monster running on from afar plays its run once, not anew each frame.
        object Run() => ((System.Collections.IDictionary)p.Get("0", "Animator", "current"))[0];
        Assert.True(p.WaitUntil(() => Run() != null && Field(Field(Run(), "Item1"), "name").Equals("Run")));
        object running = Field(Run(), "Item2");
        p.Run("wait 0.5");
        Assert.Equal(running, Field(Run(), "Item2"));
    }

    /// <summary>
    /// Public instance fields only; a missing field ends in a NullReferenceException.
    /// </summary>
    static object Field(object o, string name) => o.GetType().GetField(name).GetValue(o);

    [Fact]
    public void MonstersHurtPlayersWhoDieAndRevive()
    {
        using var server = new Server();
        var (p, q) = TwoInBattle(server);
        using var _ = q;
        // ben runs ahead for a while, so that each is hurt only by the monster chasing them.
        q.Run($"drag {Hud}/UiItemPanel/EasyTouch 0 100", "wait 4", $"release {Hud}/UiItemPanel/EasyTouch");
        Assert.True(Together(p, q, 120, () => server.Log.Contains("MsgPlayerDie")));
        Assert.True(server.Logs("MsgSetTarget {\"index\":0"));
        // Takes the id the server logs first as dead; mine is that player's HUD dump and theirs is
        // the other's.
        string dead = Regex.Match(server.Log, "MsgPlayerDie \\{\"id\":\"(\\w+)\"").Groups[1].Value;
        p.Run("wait 1.2");
        q.Run("wait 1.2");
        string mine = dead == "ann" ? p.Show(Hud) : q.Show(Hud), theirs = dead == "ann" ? q.Show(Hud) : p.Show(Hud);
        Assert.Matches("DiePanel\n    Count \\[Text \"1[0-3]\"\\]", mine);
        Assert.True(Fill(mine, dead) < 0.4f);
        Assert.Matches($"NameText \\[Text \"{dead}\"\\][^H]+HpImage[^\\n]+\\n\\s+Die", theirs);
        // The one still alive runs away from the monsters, so that the battle goes on.
        if (dead == "ann") q.Run($"drag {Hud}/UiItemPanel/EasyTouch 0 100");
        else p.Run($"drag {Hud}/UiItemPanel/EasyTouch 0 100");
        // Doubled braces are literal in the interpolated string, so this matches the relife JSON
        // for the dead id whatever hp follows.
        string relife = $"MsgPlayerRelife {{\"id\":\"{dead}\",\"hp\":";
        Assert.True(Together(p, q, 20, () => server.Log.Contains(relife)));
        p.Run("wait 0.1");
        Assert.Contains("FX_Relife(Clone)", p.Show());
    }

    [Fact]
    public void AllDeadLoseThenBackToRoomOrMenu()
    {
        using var server = new Server();
        var (p, q) = TwoInBattle(server);
        using var _ = q;
        // ben steps onto ann's spot (one metre to his left), so that every blow hurts both.
        q.Run($"drag {Hud}/UiItemPanel/EasyTouch -100 0", "wait 0.24", $"release {Hud}/UiItemPanel/EasyTouch");
        // The string overload ends once ann's screen or log shows the text asserted on ben's
        // result panel below, within 150 s.
        Assert.True(Together(p, q, 150, "失败了，再接再厉吧"));
        string result = p.Show(Result);
        Assert.Contains("Name [Text \"ben\"]", result);
        Assert.Matches("Kill \\[Text \"\\d+\"\\]", result);
        Assert.True(server.Logs("MsgAddCoin"));
        Assert.Contains("失败了，再接再厉吧", q.Show(Result));
        p.Run($"click {Result}/ReRoom");
        Assert.True(p.WaitFor("Panel_RoomPanel(Clone)", 5));
        q.Run($"click {Result}/ReMenu", "wait 3");
        Assert.Contains("Panel_Main(Clone)", q.Show("Root/Canvas/Panel"));
        // With ben gone to the menu, ann's room must list her as Player1.
        Assert.True(p.WaitFor("Player1Name [Text \"ann\"]"));
    }

    [Fact]
    public void LeaverGoesToMenuAndOtherBecomesOwner()
    {
        using var server = new Server();
        var (p, q) = TwoInBattle(server);
        using var _ = q;
        q.Run($"click {Hud}/UiIcon/SetBt", $"click {Hud}/MenuPanel/BgImage/LeveBt", $"click {Hud}/MenuPanel/BgImage/TipPanel/YesBt", "wait 3");
        Assert.Contains("Panel_Main(Clone)", q.Show("Root/Canvas/Panel"));
        // Show reports nothing active once ben's character is hidden, while his Gunben object
        // still carries its weapon.
        Assert.True(p.WaitUntil(() => p.Show("Player_ben").Contains("show: nothing active at Player_ben")));
        Assert.Contains("Wepen_A(Clone)", p.Show("Gunben"));
        Assert.True(server.Logs("MsgLeaveBattle {\"id\":\"ben\",\"newOwnerId\":\"ann\""));
    }
}
