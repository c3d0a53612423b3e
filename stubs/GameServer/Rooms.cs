// Stand-in for the game server's rooms and battles (see shared/server.md): four slots a room, maps 0
// and 1; a battle keeps only what the server stand-in answers with (loaded count, monster and player hp).
using System;
using System.Collections.Generic;
using System.Linq;

public class Room
{
    public int id, status, map;
    public string owner;
    public readonly SortedDictionary<int, string> slots = new SortedDictionary<int, string>();
    public readonly HashSet<string> ready = new HashSet<string>();
    public Battle battle;

    public IEnumerable<string> Players => slots.Values;

    public MsgGetRoomInfo Info() => new MsgGetRoomInfo
    {
        map = map,
        players = slots.Select(s =>
        {
            Account a = GameServer.AccountOf(s.Value);
            return new PlayerInfo
            {
                index = s.Key, isOwner = s.Value == owner ? 1 : 0, ready = ready.Contains(s.Value) ? 1 : 0,
                playerName = a.name, playerImage = a.headImage, id = a.id, characterName = "Character_" + a.character,
            };
        }).ToArray(),
    };

    public void Broadcast(MsgBase msg)
    {
        foreach (string p in Players.ToList()) GameServer.Send(GameServer.Online(p), msg);
    }

    public void ToggleReady(string id)
    {
        if (!ready.Remove(id)) ready.Add(id);
        Broadcast(new MsgChangeReady { readyInfo = slots.Select(s => new ReadyInfo { id = s.Value, index = s.Key, ready = ready.Contains(s.Value) ? 1 : 0 }).ToArray() });
        Broadcast(Info());
    }
}

public static class Rooms
{
    static readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
    static int nextId = 1;

    public static Room Of(string playerId) => playerId == null ? null : rooms.Values.FirstOrDefault(r => r.Players.Contains(playerId));

    public static RoomInfo[] List() => rooms.Values.Select(r =>
    {
        Account o = GameServer.AccountOf(r.owner);
        return new RoomInfo { id = r.id, count = r.slots.Count, status = r.status, owenerName = o.name, owenerImage = o.headImage };
    }).ToArray();

    public static void Create(Conn c)
    {
        if (c.account == null || Of(c.Id) != null) { GameServer.Send(c, new MsgCreateRoom { result = 1 }); return; }
        var room = new Room { id = nextId++, owner = c.Id };
        room.slots[1] = c.Id;
        rooms[room.id] = room;
        GameServer.Send(c, new MsgCreateRoom { result = 0 });
        room.Broadcast(room.Info());
    }

    public static void Enter(Conn c, int id)
    {
        if (c.account == null || Of(c.Id) != null || !rooms.TryGetValue(id, out Room room) || room.status != 0 || room.slots.Count >= 4)
        {
            GameServer.Send(c, new MsgEnterRoom { id = id, result = 1 });
            return;
        }
        room.slots[Enumerable.Range(1, 4).First(i => !room.slots.ContainsKey(i))] = c.Id;
        GameServer.Send(c, new MsgEnterRoom { id = id, result = 0 });
        room.Broadcast(room.Info());
    }

    /// <summary>Takes the player out of its room; the next player becomes owner; an empty room goes.</summary>
    public static bool Leave(Conn c)
    {
        Room room = Of(c.Id);
        if (room == null) return false;
        string id = c.Id;
        room.slots.Remove(room.slots.First(s => s.Value == id).Key);
        room.ready.Remove(id);
        if (room.owner == id) room.owner = room.slots.Values.FirstOrDefault();
        if (room.slots.Count == 0) { rooms.Remove(room.id); return true; }
        if (room.status == 1)
        {
            room.Broadcast(new MsgLeaveBattle { id = id, newOwnerId = room.owner });
            room.battle?.Remove(id);
        }
        room.Broadcast(room.Info());
        return true;
    }

    public static void StartBattle(Conn c, int map)
    {
        Room room = Of(c.Id);
        if (room == null) return;
        if (room.owner != c.Id || room.status != 0 || room.Players.Any(p => p != room.owner && !room.ready.Contains(p)))
        {
            GameServer.Send(c, new MsgStartBattle { map = map, result = 1 });
            return;
        }
        room.status = 1;
        room.ready.Clear();
        room.battle = new Battle(room);
        room.Broadcast(new MsgEnterBattle
        {
            mapId = room.map,
            owenerId = room.owner,
            players = room.slots.Select(s =>
            {
                Account a = GameServer.AccountOf(s.Value);
                room.battle.hp[a.id] = Config.Value(a.character, "life");
                return new BattlePlayerInfo
                {
                    id = a.id, name = a.name, index = s.Key, characterName = "Character_" + a.character,
                    hp = Config.Value(a.character, "life"), speed = Config.Value(a.character, "speed"),
                    x = -42 + s.Key, y = 1, z = -107,
                };
            }).ToArray(),
        });
    }
}

/// <summary>A running battle: who has loaded, the monsters' and players' hp, the waves.</summary>
public class Battle
{
    public static readonly HashSet<string> PassedOn = new HashSet<string>
    {
        "MsgSyncPlayer", "MsgFire", "MsgHoldFire", "MsgReload", "MsgSquat", "MsgAim", "MsgJump", "MsgReAmoon",
        "MsgFireSkill", "MsgChangeWepen", "MsgTalkMassage", "MsgSetTarget", "MsgSyncEnmy",
    };
    readonly Room room;
    readonly HashSet<string> loaded = new HashSet<string>();
    public readonly Dictionary<string, float> hp = new Dictionary<string, float>();
    readonly Dictionary<int, float> monsters = new Dictionary<int, float>();
    readonly HashSet<int> living = new HashSet<int>();
    int nextMonster, waves, wepens;

    public Battle(Room room) { this.room = room; }

    static Room RoomOf(Conn c)
    {
        Room r = Rooms.Of(c.Id);
        return r != null && r.status == 1 && r.battle != null ? r : null;
    }

    public static void PassOn(Conn c, MsgBase msg)
    {
        Room r = RoomOf(c);
        if (r == null) return;
        // MsgSetTarget's id names the monster's target, not its sender.
        var idField = msg.GetType().GetField("id");
        if (idField != null && idField.FieldType == typeof(string) && !(msg is MsgSetTarget)) idField.SetValue(msg, c.Id);
        r.Broadcast(msg);
    }

    public void Remove(string id)
    {
        hp.Remove(id);
        loaded.Remove(id);
    }

    void End(int result)
    {
        room.Broadcast(new MsgBattleResult { result = result });
        room.status = 0;
        room.battle = null;
    }

    public static void OnMsgEnterBattleSucc(Conn c, MsgEnterBattleSucc msg)
    {
        Room r = RoomOf(c);
        if (r == null) return;
        r.battle.loaded.Add(c.Id);
        r.Broadcast(new MsgEnterBattleSucc { succNumber = r.battle.loaded.Count, maxNumber = r.slots.Count, id = c.Id });
    }

    public static void OnMsgGenerateWepen(Conn c, MsgGenerateWepen msg)
    {
        Room r = RoomOf(c);
        if (r == null) return;
        string[] types = { "Wepen_B", "Wepen_C", "Wepen_D", "Wepen_A" };
        r.Broadcast(new MsgGenerateWepen
        {
            wepenInfos = types.Select((t, i) => new WepenInfo { pos = i, wepenTypeName = t, wepenObjName = "GroundWepen" + ++r.battle.wepens }).ToArray(),
        });
    }

    public static void OnMsgRequlTime(Conn c, MsgRequlTime msg)
    {
        Room r = RoomOf(c);
        if (r == null) return;
        Battle b = r.battle;
        b.waves++;
        int count = 2 + msg.wave;
        var infos = new EnmysInfo[count];
        for (int i = 0; i < count; i++)
        {
            infos[i] = new EnmysInfo { type = i % 3, position = i % 4, index = b.nextMonster++ };
            b.living.Add(infos[i].index);
        }
        r.Broadcast(new MsgGenerateEnmys { weave = msg.wave, enmysIfs = infos });
    }

    public static void OnMsgHit(Conn c, MsgHit msg)
    {
        Room r = RoomOf(c);
        if (r == null) return;
        Battle b = r.battle;
        if (!b.monsters.ContainsKey(msg.targetNumber)) b.monsters[msg.targetNumber] = msg.hp;
        float before = b.monsters[msg.targetNumber];
        b.monsters[msg.targetNumber] = before - msg.damage;
        r.Broadcast(new MsgHit { id = c.Id, targetNumber = msg.targetNumber, hp = before, damage = msg.damage });
    }

    public static void OnMsgEnmyDie(Conn c, MsgEnmyDie msg)
    {
        Room r = RoomOf(c);
        if (r == null || !r.battle.living.Remove(msg.index)) return;
        r.Broadcast(new MsgEnmyDie { id = msg.id, index = msg.index });
        if (r.battle.living.Count == 0 && r.battle.waves >= 4) r.battle.End(1);
    }

    public static void OnMsgPlayerGetHit(Conn c, MsgPlayerGetHit msg)
    {
        Room r = RoomOf(c);
        if (r == null || !r.battle.hp.ContainsKey(msg.id) || r.battle.hp[msg.id] <= 0) return;
        Battle b = r.battle;
        b.hp[msg.id] = Math.Max(0, b.hp[msg.id] - msg.damage);
        r.Broadcast(new MsgPlayerGetHit { id = msg.id, damage = msg.damage });
        if (b.hp[msg.id] > 0) return;
        r.Broadcast(new MsgPlayerDie { id = msg.id });
        if (b.hp.Values.All(h => h <= 0)) b.End(-1);
    }

    public static void OnMsgPlayerRelife(Conn c, MsgPlayerRelife msg)
    {
        Room r = RoomOf(c);
        if (r == null) return;
        r.battle.hp[c.Id] = msg.hp;
        r.Broadcast(new MsgPlayerRelife { id = c.Id, hp = msg.hp });
    }

    public static void OnMsgPassMap(Conn c, MsgPassMap msg)
    {
        if (c.account != null) c.account.map = Math.Max(c.account.map, Math.Min(1, msg.mapId + 1));
    }
}
