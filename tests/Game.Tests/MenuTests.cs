/*
 * Tests the main menu after login: the name, avatar and coin display, renaming, the avatar picker,
 * the shop and the settings panel. Each test creates its own server and a new account, then drives
 * UI paths and reads the shown tree. Changes such as the new name and the music setting are
 * checked again from a second client.
 */
using System.Threading;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Full scene paths of the cloned panel prefabs that the click and show commands address.
    /// </summary>
    const string Main = "Root/Canvas/Panel/Panel_Main(Clone)";
    const string Info = "Root/Canvas/Panel/Panel_Info(Clone)";
    const string Shop = "Root/Canvas/Panel/Panel_Shop(Clone)";
    const string Tip = "Root/Canvas/Tip/Panel_TipPanel(Clone)";

    [Fact]
    public void MenuShowsNameAvatarAndCoins()
    {
        using var server = new Server();
        var p = AccountTests.NewPlayer(server, "erin");
        // The coin text starts at 2000 for a new account, which the shop test's arithmetic relies
        // on.
        Assert.True(p.WaitFor("GodText [Text \"2000\"]"));
        string main = p.Show(Main);
        Assert.Contains("NameText [Text \"erin\"]", main);
        Assert.Contains("HeadBt [Image fill=1 HeadImage_1] [Button]", main);
    }

    /// <summary>
    /// Closes the tip popup so that the next action and the next tip are not hidden behind it.
    /// </summary>
    static void CloseTip(Player p) => p.Run($"click {Tip}/Button", "wait 0.1");

    [Fact]
    public void RenameChecksInputAndKeepsNewName()
    {
        using var server = new Server();
        var p = AccountTests.NewPlayer(server, "fay");
        p.WaitFor("GodText");
        // Opens the info panel from the main avatar button, then confirms a rename with the input
        // still empty.
        p.Run($"click {Main}/Leftup/HeadImage/HeadBt", "wait 0.1", $"click {Info}/ChangeNameBt", $"click {Info}/ReNamePanel/OkBt", "wait 0.1");
        Assert.Contains("呢称不能为空", p.Show(Tip));
        CloseTip(p);
        p.Run($"type {Info}/ReNamePanel/NameInput fay", $"click {Info}/ReNamePanel/OkBt", "wait 0.1");
        // A name equal to the current one is refused before anything changes.
        Assert.Contains("呢称和原呢称相同", p.Show(Tip));
        CloseTip(p);
        p.Run($"type {Info}/ReNamePanel/NameInput 小飞", $"click {Info}/ReNamePanel/OkBt");
        Assert.True(p.WaitFor("修改成功！"));
        Assert.Contains("NameText [Text \"小飞\"]", p.Show(Info));
        Assert.Contains("NameText [Text \"小飞\"]", p.Show(Main));

        // A new client logging in sees the new name in its welcome text, so the rename was stored
        // on the server and not only on screen.
        var again = new Player(server.Port);
        again.WaitFor("连接服务器成功");
        AccountTests.LogIn(again, "fay", "pw");
        Assert.Contains("欢迎你小飞", again.Show("GameMain"));
    }

    [Fact]
    public void AvatarPickChangesBothHeadsAndSameOneSendsNothing()
    {
        using var server = new Server();
        var p = AccountTests.NewPlayer(server, "gus");
        p.WaitFor("GodText");
        string grid = $"{Info}/HeadImagePanel/Scroll View/Viewport/Content";
        p.Run($"click {Main}/Leftup/HeadImage/HeadBt", "wait 0.1", $"click {Info}/HeadBt");
        Assert.Contains("HeadImage_4", p.Show(grid));
        // HeadImage_1 is the avatar the account already has, so confirming it must send no change
        // message; the half-second wait gives any such message time to reach the server log.
        p.Run($"click \"{grid}/HeadImage_1\"", $"click {Info}/HeadImagePanel/OkBt", "wait 0.5");
        Assert.DoesNotContain("MsgChangeHdImage", server.Log);
        p.Run($"click \"{grid}/HeadImage_3\"", $"click {Info}/HeadImagePanel/OkBt");
        // Choosing a different avatar updates the head on both the main and the info panel.
        Assert.True(p.WaitFor("HeadBt [Image fill=1 HeadImage_3]"));
        Assert.Contains("HeadBt [Image fill=1 HeadImage_3]", p.Show(Main));
        Assert.Contains("HeadBt [Image fill=1 HeadImage_3]", p.Show(Info));
    }

    [Fact]
    public void ShopListsGoodsShowsConfigAndBuysWithEnoughCoins()
    {
        using var server = new Server();
        var p = AccountTests.NewPlayer(server, "hal");
        p.WaitFor("GodText");
        string list = $"{Shop}/Scroll View/Viewport/Content";
        p.Run($"click {Main}/ShopBt");
        Assert.True(p.WaitFor("Soldier"));
        string goods = p.Show(list);
        // The starting character is listed as owned, so its buy button shows the owned label and
        // no price.
        Assert.Contains("RichMale\n    Character [Image fill=1 CharImage_RichMaleG] [Button]\n    BuyBt [Button]\n      Text [Text \"已拥有\"]", goods);
        Assert.Contains("Text [Text \"买 ¥400\"]", goods);
        p.Run($"click \"{list}/Doctor/Character\"");
        string info = p.Show($"{Shop}/InfoPanel");
        Assert.Contains("NameText [Text \"医生\"]", info);
        Assert.Contains("SpeedText [Text \"4.5\"]", info);
        Assert.Contains("LifeText [Text \"120\"]", info);
        p.Run($"click \"{list}/Doctor/BuyBt\"");
        Assert.True(p.WaitFor("GodText [Text \"1200\"]"));
        // The button label may change after the coin text, so this waits for it instead of
        // checking once.
        Assert.True(p.WaitUntil(() => p.Show($"{list}/Doctor").Contains("Text [Text \"已拥有\"]")));
        Assert.Contains("Text [Text \"买 ¥1200\"]", p.Show($"{list}/Worker"));
        p.Run($"click \"{list}/Worker/BuyBt\"");
        Assert.True(p.WaitFor("GodText [Text \"0\"]"));
        // Result 0 in the server's log line marks a purchase the server accepted.
        Assert.True(server.Logs("MsgBuyGoods {\"goodsName\":\"Worker\",\"result\":0"));
        p.Run($"click \"{list}/Soldier/BuyBt\"", "wait 0.1");
        Assert.Contains("金币不足！", p.Show(Tip));
    }

    [Fact]
    public void SettingsFlipMusicKeptAcrossRunsAndExitQuits()
    {
        using var server = new Server();
        var p = AccountTests.NewPlayer(server, "ivy");
        p.WaitFor("GodText");
        const string Option = "Root/Canvas/Panel/Panel_Option(Clone)";
        p.Run($"click {Main}/Rightup/SetBt", "wait 0.1");
        Assert.Contains("MusicOn", p.Show($"{Option}/Music"));
        p.Run($"click {Option}/Music/MusicBt", "wait 0.1");
        Assert.Contains("MusicOff", p.Show($"{Option}/Music"));
        Assert.DoesNotContain("MusicOn", p.Show($"{Option}/Music"));

        // The second client reuses the first one's preferences file, so the music-off setting
        // carries across runs.
        var again = new Player(p.PrefsFile, server.Port);
        again.WaitFor("连接服务器成功");
        AccountTests.LogIn(again, "ivy", "pw");
        again.WaitFor("GodText");
        again.Run($"click {Main}/Rightup/SetBt", "wait 0.1");
        Assert.Contains("MusicOff", again.Show($"{Option}/Music"));
        // Choosing No only closes the confirm popup; choosing Yes quits the client, and the server
        // then logs the closed connection.
        again.Run($"click {Option}/ExitGameBt", "wait 0.1", "click Root/Canvas/Tip/Panel_ExitGmTip(Clone)/NoBt", "wait 0.1");
        Assert.DoesNotContain("Panel_ExitGmTip", again.Show());
        again.Run($"click {Option}/ExitGameBt", "wait 0.1", "click Root/Canvas/Tip/Panel_ExitGmTip(Clone)/YesBt");
        Assert.True(again.HasQuit());
        Assert.True(server.Logs("closed"));
    }
}
