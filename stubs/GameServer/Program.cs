// Stand-in for the game's server (see shared/server.md): a plain console program that keeps every
// account, room and battle in memory, speaks the client's wire with the client's own message classes
// and prints one line per message in and out. It is not a rebuilt game server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

public class Conn
{
    public int number;
    public Socket socket;
    public Account account;
    public string Id => account?.id;
}

public class Account
{
    public string id, pw, name, headImage, character = "RichMale", text = "";
    public int coin = 2000, map;
    public bool verified;
    public List<string> goods = new List<string> { "RichMale" };
    public HashSet<string> friends = new HashSet<string>();
}

public static class GameServer
{
    static readonly object gate = new object();
    static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    static readonly Dictionary<string, Conn> online = new Dictionary<string, Conn>();
    static readonly HashSet<string> lockedGuests = new HashSet<string>();
    static readonly HashSet<Conn> pendingIdentifi = new HashSet<Conn>();
    static readonly Dictionary<string, string> identityRecords = new Dictionary<string, string>();
    static readonly Dictionary<string, MethodInfo> handlers = new[] { typeof(GameServer), typeof(Battle) }
        .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
        .Where(m => m.Name.StartsWith("OnMsg")).ToDictionary(m => m.Name.Substring(2));
    static int connCount;
    static TcpListener listener;

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8888;
        Config.Load(Path.Combine(AppContext.BaseDirectory, "Config"));
        MsgBase.Decode("MsgLogin", MsgBase.Encode(new MsgLogin()), 0, MsgBase.Encode(new MsgLogin()).Length);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"GameServer listening on 127.0.0.1:{port}");
        while (true)
        {
            Socket s = listener.AcceptSocket();
            var conn = new Conn { socket = s, number = Interlocked.Increment(ref connCount) };
            Console.WriteLine($"conn {conn.number} open");
            new Thread(() => Read(conn)) { IsBackground = true }.Start();
        }
    }

    static void Read(Conn conn)
    {
        byte[] buff = new byte[8192];
        int count = 0;
        try
        {
            while (true)
            {
                if (count == buff.Length) Array.Resize(ref buff, buff.Length * 2);
                int n = conn.socket.Receive(buff, count, buff.Length - count, SocketFlags.None);
                if (n <= 0) break;
                count += n;
                int start = 0;
                while (count - start >= 2)
                {
                    int len = buff[start] | buff[start + 1] << 8;
                    if (count - start < 2 + len) break;
                    byte[] frame = new byte[len];
                    Array.Copy(buff, start + 2, frame, 0, len);
                    start += 2 + len;
                    string name = MsgBase.DecodeName(frame, 0, out int nameCount);
                    MsgBase msg = name == "" ? null : MsgBase.Decode(name, frame, nameCount, len - nameCount);
                    lock (gate) Handle(conn, name, msg);
                }
                Array.Copy(buff, start, buff, 0, count - start);
                count -= start;
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        lock (gate) Closed(conn);
    }

    static void Handle(Conn conn, string name, MsgBase msg)
    {
        Console.WriteLine($"in  {conn.number} {name} {(msg == null ? "(unknown)" : JsonOf(msg))}");
        if (msg == null) return;
        if (handlers.TryGetValue(name, out MethodInfo m))
        {
            try { m.Invoke(null, new object[] { conn, msg }); }
            catch (TargetInvocationException e) { Console.WriteLine("error " + e.InnerException); }
        }
        else if (Battle.PassedOn.Contains(name)) Battle.PassOn(conn, msg);
    }

    static string JsonOf(MsgBase msg) => UnityEngine.JsonUtility.ToJson(msg);

    public static void Send(Conn conn, MsgBase msg)
    {
        if (conn == null) return;
        byte[] name = MsgBase.EncodingName(msg), body = MsgBase.Encode(msg);
        int len = name.Length + body.Length;
        byte[] bytes = new byte[2 + len];
        bytes[0] = (byte)(len % 256); bytes[1] = (byte)(len / 256);
        name.CopyTo(bytes, 2); body.CopyTo(bytes, 2 + name.Length);
        Console.WriteLine($"out {conn.number} {msg.protoName} {JsonOf(msg)}");
        try { conn.socket.Send(bytes); } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
    }

    public static Conn Online(string id) => id != null && online.TryGetValue(id, out Conn c) ? c : null;
    public static Account AccountOf(string id) => id != null && accounts.TryGetValue(id, out Account a) ? a : null;

    static void Closed(Conn conn)
    {
        Console.WriteLine($"conn {conn.number} closed");
        conn.socket.Close();
        if (conn.account == null) return;
        Rooms.Leave(conn);
        if (Online(conn.Id) == conn) online.Remove(conn.Id);
        conn.account = null;
    }

    // ------------------------------------------------------------ accounts and session

    static void OnMsgPing(Conn c, MsgPing msg) => Send(c, new MsgPong());

    static void OnMsgRegister(Conn c, MsgRegister msg)
    {
        if (accounts.ContainsKey(msg.id))
        {
            msg.result = 1;
            msg.reasion = "该账号已被注册";
        }
        else
        {
            accounts[msg.id] = new Account { id = msg.id, pw = msg.pw, name = msg.id, headImage = "HeadImage_1" };
            msg.result = 0;
        }
        Send(c, msg);
    }

    static void OnMsgLogin(Conn c, MsgLogin msg)
    {
        Account a = AccountOf(msg.id);
        if (a == null || a.pw != msg.pw)
        {
            Send(c, new MsgLogin { id = msg.id, result = 1, reasion = "账号或密码错误", tourest = msg.tourest });
            return;
        }
        if (msg.tourest == 0 && lockedGuests.Contains(a.id))
        {
            Send(c, new MsgLogin { id = msg.id, result = 1, reasion = "游客体验时间已用完", tourest = msg.tourest });
            return;
        }
        Conn other = Online(a.id);
        if (other != null && other != c)
        {
            Send(other, new MsgKick());
            Rooms.Leave(other);
            other.account = null;
        }
        if (c.account != null && c.account != a) { Rooms.Leave(c); online.Remove(c.Id); }
        c.account = a;
        online[a.id] = c;
        Send(c, new MsgLogin { id = a.id, result = 0, name = a.name, headImage = a.headImage, tourest = msg.tourest });
        pendingIdentifi.Add(c);
    }

    static void OnMsgLockTourCount(Conn c, MsgLockTourCount msg)
    {
        lockedGuests.Add(msg.id);
        Send(c, new MsgLockTourCount { id = msg.id });
    }

    static void OnMsgReConnect(Conn c, MsgReConnect msg)
    {
        Account a = AccountOf(msg.id);
        if (a != null)
        {
            c.account = a;
            online[a.id] = c;
        }
        Send(c, new MsgReConnect { id = msg.id, result = 0 });
    }

    // ------------------------------------------------------------ player data, shop, identity

    static void OnMsgGetDate(Conn c, MsgGetDate msg)
    {
        if (c.account == null) return;
        Send(c, new MsgGetDate { coin = c.account.coin, text = c.account.text });
        // The login's MsgIdentifi goes once the client has entered its main scene (its first data
        // request), so that the panel it opens is not lost with the login scene.
        if (pendingIdentifi.Remove(c) && !c.account.verified) Send(c, new MsgIdentifi { value = 1, playerid = c.Id });
    }

    static void OnMsgGetMyGoods(Conn c, MsgGetMyGoods msg)
    {
        if (c.account == null) return;
        Send(c, new MsgGetMyGoods { myGoods = c.account.goods.ToList() });
    }

    static void OnMsgChangeName(Conn c, MsgChangeName msg)
    {
        if (c.account == null) return;
        if (string.IsNullOrEmpty(msg.name)) { Send(c, new MsgChangeName { result = 1 }); return; }
        c.account.name = msg.name;
        Send(c, new MsgChangeName { name = msg.name, result = 0 });
    }

    static void OnMsgChangeHdImage(Conn c, MsgChangeHdImage msg)
    {
        if (c.account == null) return;
        c.account.headImage = msg.imageName;
        Send(c, new MsgChangeHdImage { imageName = msg.imageName, result = 0 });
    }

    static void OnMsgGetShopDate(Conn c, MsgGetShopDate msg) =>
        Send(c, new MsgGetShopDate { gooldsInfos = Config.Characters.Select(n => new GoodsInfo { goodName = n, price = Config.Price(n) }).ToArray() });

    static void OnMsgBuyGoods(Conn c, MsgBuyGoods msg)
    {
        Account a = c.account;
        if (a == null) return;
        int price = Config.Price(msg.goodsName);
        if (!Config.Characters.Contains(msg.goodsName) || a.goods.Contains(msg.goodsName) || a.coin < price)
        {
            Send(c, new MsgBuyGoods { goodsName = msg.goodsName, result = 1 });
            return;
        }
        a.coin -= price;
        a.goods.Add(msg.goodsName);
        Send(c, new MsgBuyGoods { goodsName = msg.goodsName, result = 0 });
        Send(c, new MsgGetDate { coin = a.coin, text = a.text });
        OnMsgGetShopDate(c, null);
    }

    static void OnMsgAddCoin(Conn c, MsgAddCoin msg)
    {
        if (c.account != null) c.account.coin += msg.number;
    }

    static void OnMsgCheckIdentfi(Conn c, MsgCheckIdentfi msg)
    {
        if (identityRecords.TryGetValue(msg.idcard ?? "", out string name))
        {
            if (name == msg.name)
            {
                Account a = AccountOf(msg.playerId) ?? c.account;
                if (a != null) a.verified = true;
                Send(c, new MsgCheckIdentfi { playerId = msg.playerId, result = 0 });
            }
            else Send(c, new MsgCheckIdentfi { playerId = msg.playerId, result = 2 });
            return;
        }
        Send(c, new MsgCheckIdentfi { playerId = msg.playerId, name = msg.name, idcard = msg.idcard, result = 1 });
    }

    static void OnMsgIdentifi(Conn c, MsgIdentifi msg)
    {
        if (msg.value != 0) return;
        Account a = AccountOf(msg.playerid) ?? c.account;
        if (a != null) a.verified = true;
        Send(c, new MsgIdentifi { value = 0, playerid = a?.id });
    }

    static void OnMsgSaveIdentfi(Conn c, MsgSaveIdentfi msg)
    {
        if (msg.sequrtCod?.body == null) return;
        var record = Newtonsoft.Json.Linq.JObject.Parse(SequrtCoding.DeCoding(msg.sequrtCod));
        identityRecords[msg.idcard] = (string)record["name"];
    }

    // ------------------------------------------------------------ friends

    static FriendInfo InfoOf(Account a) => new FriendInfo { id = a.id, name = a.name, headImage = a.headImage };

    static void OnMsgGetFriendsInfo(Conn c, MsgGetFriendsInfo msg)
    {
        if (c.account == null) return;
        Send(c, new MsgGetFriendsInfo { infos = c.account.friends.Select(AccountOf).Where(a => a != null)
            .Select(a => Online(a.id) != null ? InfoOf(a) : new FriendInfo { id = a.id, name = a.name, headImage = "" }).ToArray() });
    }

    static void OnMsgAddFriend(Conn c, MsgAddFriend msg)
    {
        if (c.account == null) return;
        Send(Online(msg.targetId), new MsgAddFriend { targetId = msg.targetId, Id = c.Id, name = c.account.name });
    }

    static void OnMsgAddFriendResult(Conn c, MsgAddFriendResult msg)
    {
        Account asker = AccountOf(msg.targerId), me = c.account;
        if (me == null || asker == null) return;
        Conn askerConn = Online(asker.id);
        if (msg.result != 0)
        {
            foreach (Conn to in new[] { c, askerConn })
                Send(to, new MsgAddFriendResult { result = 1, targerId = asker.id });
            return;
        }
        me.friends.Add(asker.id);
        asker.friends.Add(me.id);
        foreach (Conn to in new[] { c, askerConn })
            Send(to, new MsgAddFriendResult { result = 0, targerId = asker.id, Id = me.id, name = me.name, targetName = asker.name });
        Send(c, new MsgGetNewFriendInfo { info = InfoOf(asker) });
        Send(askerConn, new MsgGetNewFriendInfo { info = InfoOf(me) });
    }

    static void OnMsgPrivateChat(Conn c, MsgPrivateChat msg)
    {
        if (c.account == null) return;
        Conn target = Online(msg.targetId);
        var reply = new MsgPrivateChat { Id = c.Id, name = c.account.name, targetId = msg.targetId, message = msg.message, result = target == null ? 1 : 0 };
        Send(c, reply);
        if (target != null) Send(target, reply);
    }

    static void OnMsgInviteInRoom(Conn c, MsgInviteInRoom msg)
    {
        if (c.account == null) return;
        Room room = Rooms.Of(c.Id);
        Send(Online(msg.targetId), new MsgInviteInRoom { targetId = msg.targetId, id = c.Id, name = c.account.name, roomid = room?.id ?? -1 });
    }

    static void OnMsgInviteInRoomValue(Conn c, MsgInviteInRoomValue msg)
    {
        if (c.account == null) return;
        Send(Online(msg.targetId), new MsgInviteInRoomValue { targetId = msg.targetId, valeu = msg.valeu, resion = msg.resion, id = c.Id, name = c.account.name });
    }

    // ------------------------------------------------------------ rooms

    static void OnMsgGetRoomList(Conn c, MsgGetRoomList msg) => Send(c, new MsgGetRoomList { rooms = Rooms.List() });
    static void OnMsgCreateRoom(Conn c, MsgCreateRoom msg) => Rooms.Create(c);
    static void OnMsgEnterRoom(Conn c, MsgEnterRoom msg) => Rooms.Enter(c, msg.id);
    static void OnMsgGetRoomInfo(Conn c, MsgGetRoomInfo msg) { Room r = Rooms.Of(c.Id); if (r != null) Send(c, r.Info()); }
    static void OnMsgChangeReady(Conn c, MsgChangeReady msg) => Rooms.Of(c.Id)?.ToggleReady(c.Id);
    static void OnMsgChangeCharacter(Conn c, MsgChangeCharacter msg)
    {
        if (c.account == null || !c.account.goods.Contains(msg.name)) return;
        c.account.character = msg.name;
        Rooms.Of(c.Id)?.Broadcast(Rooms.Of(c.Id).Info());
    }
    static void OnMsgChangeMap(Conn c, MsgChangeMap msg)
    {
        Room r = Rooms.Of(c.Id);
        if (r == null || r.owner != c.Id || msg.mapId < 0 || msg.mapId > c.account.map || msg.mapId > 1) return;
        r.map = msg.mapId;
        r.Broadcast(new MsgChangeMap { mapId = msg.mapId });
    }
    static void OnMsgGetMyCurMap(Conn c, MsgGetMyCurMap msg) { if (c.account != null) Send(c, new MsgGetMyCurMap { map = c.account.map }); }
    static void OnMsgLeaveRoom(Conn c, MsgLeaveRoom msg) { if (Rooms.Leave(c)) Send(c, new MsgLeaveRoom { result = 0 }); }
    static void OnMsgStartBattle(Conn c, MsgStartBattle msg) => Rooms.StartBattle(c, msg.map);
    static void OnMsgReRoom(Conn c, MsgReRoom msg)
    {
        Room r = Rooms.Of(c.Id);
        if (r != null) r.status = 0;
        Send(c, new MsgReRoom { id = c.Id, roomId = r?.id ?? 0, result = r == null ? 1 : 0 });
    }
}

/// <summary>The server's own reading of the client's config: character names, hp and speed.</summary>
public static class Config
{
    public static readonly List<string> Characters = new List<string>();
    public static readonly Dictionary<string, Dictionary<string, string>> Sections = new Dictionary<string, Dictionary<string, string>>();

    public static void Load(string folder)
    {
        foreach (string file in Directory.GetFiles(folder, "*.txt"))
        {
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("[")) Sections[line.Trim('[', ']')] = section = new Dictionary<string, string>();
                else if (line.Contains('=') && section != null) section[line.Split('=')[0].Trim()] = line.Split('=')[1].Trim();
            }
        }
        Characters.AddRange(Sections.Keys.Where(k => k.StartsWith("Character_")).Select(k => k.Substring("Character_".Length)));
    }

    /// <summary>The server's own prices: the first character is free, each next one dearer.</summary>
    public static int Price(string character) => Math.Max(0, Characters.IndexOf(character)) * 400;
    public static float Value(string character, string key) =>
        float.Parse(Sections["Character_" + character][key], System.Globalization.CultureInfo.InvariantCulture);
}
