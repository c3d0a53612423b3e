/*
 * Tests rooms with two clients on one server: creating, listing and joining rooms, ready state,
 * maps, characters and handing over ownership, then friends, private chat and invites. TwoInRoom
 * sets up a shared start: one account is prepared over raw messages, and both clients end up in
 * the same room. Each step waits or polls, because updates from the other client arrive
 * asynchronously.
 */
using System.Text.RegularExpressions;
using Xunit;

public class RoomTests
{
    const string Main = "Root/Canvas/Panel/Panel_Main(Clone)";
    const string Hall = "Root/Canvas/Panel/Panel_HallPanel(Clone)";
    const string Room = "Root/Canvas/Panel/Panel_RoomPanel(Clone)";
    const string Tip = "Root/Canvas/Tip/Panel_TipPanel(Clone)";
    /// <summary>
    /// Paths built from the panel constants; the message popups live under GameMain rather than
    /// Root.
    /// </summary>
    const string List = Hall + "/ListPanel/Scroll View/Viewport/RoomList";
    const string Friends = Room + "/Panel_Friend";
    const string Item = Friends + "/Scroll View/Viewport/Content/FriendInfo(Clone)";
    const string Ask = "GameMain/Canvas/Message/MessageAddFriend/MessageTip_AddFriend(Clone)";
    const string Invite = "GameMain/Canvas/Message/MessageInviteTip/MessageTip_AddFriend(Clone)";

    [Fact]
    public void HallCreatesListsAndJoinsRooms()
    {
        using var server = new Server();
        var p = AccountTests.NewPlayer(server, "ann");
        using var q = new OtherPlayer(server.Port);
        q.Join("ben");
        p.Run($"click {Main}/HallButton", $"click {Hall}/CtrlPanel/CreatBt");
        Assert.True(p.WaitFor("创建成功"));
        p.Run($"click {Tip}/Button", "wait 0.1");
        q.Run($"click {Main}/HallButton", "wait 1");
        Assert.Contains("OwenerName [Text \"ann\"]", q.Show(List));
        // The owner leaving empties room 1, so ben's stale list entry for it fails to join.
        p.Run($"click {Room}/ExitBt");
        Assert.True(p.WaitFor("退出房间"));
        p.Run($"click {Tip}/Button");
        q.Run($"click \"{List}/Room(Clone)/1\"", "wait 1");
        Assert.Contains("进入房间失败", q.Show(Tip));
        q.Run($"click {Tip}/Button", "wait 0.1");

        // The second room created gets the name 2; the list shows one player and the preparing
        // status until someone joins.
        p.Run("wait 0.1", $"click {Hall}/CtrlPanel/CreatBt");
        Assert.True(p.WaitFor("Player1Name [Text \"ann\"]"));
        p.Run($"click {Tip}/Button");
        q.Run($"click {Hall}/CtrlPanel/ReflBt", "wait 1");
        string list = q.Show(List);
        Assert.Contains("CountText [Text \"1\"]", list);
        Assert.Contains("StatuText [Text \"准备中\"]", list);
        q.Run($"click \"{List}/Room(Clone)/2\"", "wait 1");
        Assert.Contains("Player1Name [Text \"ann\"]", q.Show(Room));
        Assert.True(p.WaitFor("Player2Name [Text \"ben\"]"));
        // ben joins with his starting character, whose model appears in the second slot on ann's
        // screen.
        Assert.Contains("Character_RichMale(Clone)", p.Show($"{Room}/Player2Pos"));

        p.Run($"click {Room}/ExitBt");
        Assert.True(p.WaitFor("Panel_HallPanel(Clone)"));
        p.Run($"click {Tip}/Button");
        // Exiting the room returns to the hall, and closing the hall returns to the main menu.
        p.Run($"click {Hall}/CtrlPanel/CloseBt", "wait 0.1");
        Assert.Contains("Panel_Main(Clone)", p.Show());
    }

    /// <summary>ann owns a room that ben has joined; ben has map 1 unlocked and owns Soldier and Doctor.</summary>
    public static (Player, OtherPlayer) TwoInRoom(Server server)
    {
        // ben is registered and given progress and purchases over raw messages before any client
        // starts, so his client logs in with those already on the server.
        Wire.Send(server.Port, new MsgRegister { id = "ben", pw = "pw" }, new MsgLogin { id = "ben", pw = "pw" },
            new MsgPassMap { mapId = 0 }, new MsgBuyGoods { goodsName = "Soldier" }, new MsgBuyGoods { goodsName = "Doctor" });
        var p = AccountTests.NewPlayer(server, "ann");
        var q = new OtherPlayer(server.Port);
        // The password field's object name ends in a space, which is why its path is quoted.
        q.Run("wait 2", "type Root/Canvas/Panel/Panel_LoginPanel(Clone)/IdInputField ben",
            "type \"Root/Canvas/Panel/Panel_LoginPanel(Clone)/PwInputField \" pw", "click Root/Canvas/Panel/Panel_LoginPanel(Clone)/LoginBtn", "wait 3");
        p.Run($"click {Main}/HallButton", $"click {Hall}/CtrlPanel/CreatBt");
        p.WaitFor("创建成功");
        p.Run($"click {Tip}/Button");
        // On a fresh server ann's room is the first one, so ben joins room 1.
        q.Run($"click {Main}/HallButton", "wait 1", $"click \"{Hall}/ListPanel/Scroll View/Viewport/RoomList/Room(Clone)/1\"", "wait 1");
        p.WaitFor("Player2Name [Text \"ben\"]");
        return (p, q);
    }

    [Fact]
    public void RoomShowsOwnerReadyMapsCharactersAndPassesOwnership()
    {
        using var server = new Server();
        var (p, q) = TwoInRoom(server);
        using var _ = q;
        // Only the owner gets the owner marker and the start button; the other player gets the
        // ready button.
        Assert.Contains("OwenerImage", p.Show($"{Room}/Player1Name/HeadImage"));
        Assert.Contains("Text [Text \"开始游戏\"]", p.Show($"{Room}/StartBt"));
        Assert.Contains("Text [Text \"准备\"]", q.Show($"{Room}/StartBt"));
        Assert.DoesNotContain("Ready", p.Show($"{Room}/Player2Name"));

        q.Run($"click {Room}/StartBt", "wait 1");
        Assert.Contains("Text [Text \"已准备\"]", q.Show($"{Room}/StartBt"));
        Assert.True(p.WaitFor("Ready [Image"));
        // Three room updates reach ann in one frame: each slot still holds one model.
        q.Run($"click {Room}/StartBt", $"click {Room}/StartBt", $"click {Room}/StartBt", "wait 1");
        p.Run("wait 0.5");
        // ben pressed ready once, then three more times, so after four toggles he ends up not
        // ready.
        Assert.DoesNotContain("Ready", p.Show($"{Room}/Player2Name"));
        Assert.Single(Regex.Matches(p.Show($"{Room}/Player1Pos"), "Character_"));
        Assert.Single(Regex.Matches(p.Show($"{Room}/Player2Pos"), "Character_"));
        p.Run($"click {Room}/StartBt");
        // The owner cannot start while a player is not ready.
        Assert.True(p.WaitFor("所有玩家准备才可以开始游戏"));
        p.Run($"click {Tip}/Button", "wait 0.1");

        string maps = $"{Room}/Scroll View/Viewport/Content";
        // ben passed map 0 during setup, so Map1 is unlocked for him but still locked for ann; he
        // is refused anyway because he is not the owner.
        Assert.Contains("Lock(Clone)", p.Show(maps));
        p.Run($"click \"{maps}/Map1\"", "wait 0.1");
        Assert.Contains("锁定 请先通关前置关卡", p.Show(Tip));
        p.Run($"click {Tip}/Button", "wait 0.1");
        Assert.DoesNotContain("Lock(Clone)", q.Show(maps));
        q.Run($"click \"{maps}/Map1\"", "wait 0.1");
        Assert.Contains("只有房主可以修改地图", q.Show(Tip));
        q.Run($"click {Tip}/Button");

        // The second character item switches ben to Soldier, and both clients show the new model.
        q.Run($"click \"{Room}/CharacterPanel/Scroll View/Viewport/Content/ContenItem(Clone)[1]\"", "wait 1");
        Assert.True(p.WaitFor("Character_Soldier(Clone)"));
        Assert.Contains("Character_Soldier(Clone)", q.Show($"{Room}/Player2Pos"));

        p.Run($"click {Room}/ExitBt");
        Assert.True(p.WaitFor("退出房间"));
        Assert.Contains("Panel_HallPanel(Clone)", p.Show());
        // Once the owner leaves, ben is promoted and his button becomes the start button.
        Assert.True(q.WaitFor($"{Room}/StartBt", "Text [Text \"开始游戏\"]"));

        // ben, now owner, picks map 1; ann joins and owns the room once ben leaves: she can go back to map 0.
        q.Run($"click \"{maps}/Map1\"", "wait 1");
        p.Run($"click {Tip}/Button", $"click {Hall}/CtrlPanel/ReflBt", "wait 1", $"click \"{List}/Room(Clone)/1\"");
        Assert.True(p.WaitFor("Player1Name [Text \"ann\"]"));
        q.Run($"click {Room}/ExitBt", "wait 1");
        // When ben leaves, ownership passes back to ann, who can then choose map 0 even though ben
        // had chosen Map1.
        Assert.True(p.WaitUntil(() => p.Show($"{Room}/StartBt").Contains("开始游戏")));
        p.Run($"click \"{maps}/Map0\"");
        Assert.True(server.Logs("MsgChangeMap {\"mapId\":0"));
    }

    [Fact]
    public void FriendRequestChatAndInvite()
    {
        using var server = new Server();
        var (p, q) = TwoInRoom(server);
        using var _ = q;
        // Clicking ben's head reveals his add-friend button.
        p.Run($"click {Room}/Player2Name/HeadImage", $"click {Room}/Player2Name/ben/AddFridenBt");
        Assert.True(q.WaitFor(Ask, "想要和你成为好友"));
        q.Run($"click {Ask}/RefuseBt", "wait 1");
        Assert.True(p.WaitFor("对方拒绝了你..."));
        // A repeat request soon after a refusal shows a tip with the remaining wait; after ten
        // seconds the request goes through.
        p.Run($"click {Room}/Player2Name/ben/AddFridenBt", "wait 0.1");
        Assert.Contains("请等待对方回应,还有", p.Show(Tip));
        p.Run($"click {Tip}/Button", "wait 10", $"click {Room}/Player2Name/ben/AddFridenBt");
        q.Run("wait 1", $"click {Ask}/AcceptBt", "wait 0.5");
        Assert.Contains("你和ann成为好友了", q.Output + q.Show("GameMain"));
        Assert.True(p.WaitFor("你和ben成为好友了"));
        p.Run($"click {Room}/FriendBt", "wait 0.1");
        Assert.Contains("Text [Text \"ben\"]", p.Show(Item));
        q.Run($"click {Room}/FriendBt", "wait 0.1");
        Assert.Contains("Text [Text \"ann\"]", q.Show(Item));
        q.Run($"click {Friends}/Image/CloseBt");

        // Sending with an empty input sends nothing to the server.
        p.Run($"click \"{Item}/Button\"", $"click \"{Item}/Founction/Content/TalkBt\"", $"click {Friends}/MessageItem/SendBt", "wait 0.5");
        Assert.DoesNotContain("MsgPrivateChat", server.Log);
        p.Run($"type {Friends}/MessageItem/InputField 你好", $"click {Friends}/MessageItem/SendBt");
        Assert.True(p.WaitFor("Text [Text \"我:你好\"]"));
        // An unread message puts a red point on the recipient's friend button until the chat is
        // opened.
        Assert.True(q.WaitFor($"{Room}/FriendBt", "RedPoint"));
        q.Run($"click {Room}/FriendBt", $"click \"{Item}/Button\"", $"click \"{Item}/Founction/Content/TalkBt\"", "wait 0.1");
        Assert.Contains("Text [Text \"ann:你好\"]", q.Show($"{Friends}/MessageItem"));

        // ben leaves the room and the hall, so the invite reaches him from the main menu.
        q.Run($"click {Friends}/Image/CloseBt", $"click {Room}/ExitBt", "wait 1", $"click {Tip}/Button", $"click {Hall}/CtrlPanel/CloseBt", "wait 0.5");
        p.Run($"click \"{Item}/Founction/Content/InvateBt\"");
        Assert.True(q.WaitFor(Invite, "ann</color>想要邀请你和TA一起战斗"));
        p.Run($"click \"{Item}/Founction/Content/InvateBt\"");
        // A second invite right away is throttled with a retry tip; after the refusal and a
        // five-second wait, a new invite can be accepted.
        Assert.Contains("秒后再试", p.Show("GameMain"));
        q.Run($"click {Invite}/RefuseBt", "wait 1");
        Assert.True(p.WaitFor("对方拒绝了请求"));
        p.Run("wait 5", $"click \"{Item}/Founction/Content/InvateBt\"");
        q.Run("wait 1", $"click {Invite}/AcceptBt", "wait 1");
        Assert.Contains("Player1Name [Text \"ann\"]", q.Show(Room));

        // Disconnecting ben makes chat to him fail, and the message is not echoed into ann's chat
        // view.
        q.Dispose();
        p.Run("wait 1", $"type {Friends}/MessageItem/InputField 在吗", $"click {Friends}/MessageItem/SendBt");
        Assert.True(p.WaitFor("目前不支持离线发送"));
        Assert.DoesNotContain("我:在吗", p.Show($"{Friends}/MessageItem"));
        // ann creates a new room to reopen the friend list, where ben is now shown with the
        // disconnected avatar.
        p.Run($"click {Room}/ExitBt", "wait 1", $"click {Tip}/Button", $"click {Hall}/CtrlPanel/CreatBt", "wait 1", $"click {Tip}/Button", $"click {Room}/FriendBt");
        Assert.True(p.WaitUntil(() => p.Show(Item).Contains("Image [Image fill=1 HeadImage_disconect]")));
    }
}
