/*
 * Holds the client's battle state in static dictionaries of characters, monsters, weapons and
 * scores, and applies server messages to them. Init registers one handler per message name with
 * NetManager. OnmsgEnterBattle loads the scene and queues EnterBattle, which resets all state,
 * spawns each player with a default gun and reports MsgEnterBattleSucc. Once every client has
 * reported, only the owner client requests the weapons and wave 0. The owner asks for each later
 * wave when the last monster dies, while SyncEnmysUpdate, called from outside, syncs one monster
 * per interval. Handlers for remote actions drop the local player's own echo.
 */
using System.Collections.Generic;
using UnityEngine;
public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// 场景的映射
    /// </summary>
    public static int mapIndex;
    /// <summary>
    /// 玩家游戏对象
    /// </summary>
    public static Dictionary<string,BaseCharacter> characters = new Dictionary<string,BaseCharacter>();
    /// <summary>
    /// 计分的四个游戏对象
    /// </summary>
    public static Dictionary<string, ScorInfo> scorInfos = new Dictionary<string, ScorInfo>();
    /// <summary>
    /// 怪物游戏对象
    /// </summary>
    public static Dictionary<int,BaseMonster> enmys = new Dictionary<int,BaseMonster>();
    /// <summary>
    /// 武器游戏对象
    /// </summary>
    public static Dictionary<string,GameObject> wepens = new Dictionary<string,GameObject>();
    /// <summary>
    /// 所有者的id
    /// </summary>
    public static  string owenerId;
    /// <summary>
    /// 上一次怪物移动同步的时间
    /// </summary>
    static float lastSendSyncTime = 0;
    /// <summary>
    /// 怪物同步间隔
    /// </summary>
    static float syncInterval = 0.25f;
    /// <summary>
    /// 当前同步怪物数组
    /// </summary>
    static int curSyncTime = 0;
    /// <summary>
    /// 开始同步怪物数据
    /// </summary>
    static bool startSyncEnmy = false;
    /// <summary>
    /// 当前轮次
    /// </summary>
    public static int curWeave=0;

    /// <summary>
    /// Each message name is bound to one static handler; nothing here removes them, so the bindings
    /// outlive a single battle.
    /// </summary>
    public static void Init()
    {
        NetManager.AddMsgListener("MsgEnterBattle",OnmsgEnterBattle);
        NetManager.AddMsgListener("MsgBattleResult", OnMsgBattleResult);
        NetManager.AddMsgListener("MsgLeaveBattle",OnMsgLeaveBattle);
        NetManager.AddMsgListener("MsgGenerateWepen",OnMsgGenerateWepen);
        NetManager.AddMsgListener("MsgEnterBattleSucc", OnMsgEnterBattleSucc);
        NetManager.AddMsgListener("MsgSyncPlayer", OnMsgSyncPlayer);
        NetManager.AddMsgListener("MsgFire", OnMsgFire);
        NetManager.AddMsgListener("MsgReload", OnMsgReload);
        NetManager.AddMsgListener("MsgSquat", OnMsgSquat);
        NetManager.AddMsgListener("MsgAim", OnMsgAim);
        NetManager.AddMsgListener("MsgHoldFire", OnMsgHoldFire);
        NetManager.AddMsgListener("MsgHit",OnMsgHit);
        NetManager.AddMsgListener("MsgChangeWepen",OnMsgChangeWepen);
        NetManager.AddMsgListener("MsgJump",OnMsgJump);
        NetManager.AddMsgListener("MsgPlayerDie",OnMsgPlayerDie);
        NetManager.AddMsgListener("MsgPlayerRelife",OnMsgPlayerRelife);
        NetManager.AddMsgListener("MsgFireSkill",OnMsgFireSkill);
        NetManager.AddMsgListener("MsgReAmoon",OnMsgReAmoon);
        NetManager.AddMsgListener("MsgGenerateEnmys",OnMsgGenerateEnmys);
        NetManager.AddMsgListener("MsgSetTarget", OnMsgSetTarget);
        NetManager.AddMsgListener("MsgEnmyDie", OnMsgEnmyDie);
        NetManager.AddMsgListener("MsgSyncEnmy",OnMsgSyncEnmy);
        NetManager.AddMsgListener("MsgPlayerGetHit",OnPlayerGetHit);

    }

    private static void OnMsgReAmoon(MsgBase msgBase)
    {
        MsgReAmoon msg = (MsgReAmoon)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        // The hard cast holds because GenerateCharacter gives every id except the local one a
        // SyncCharacter, and the local id has already returned above.
        SyncCharacter syncCharacter = (SyncCharacter)GetCharacter(msg.id);
        if (syncCharacter == null)
        {
            return;
        }
        syncCharacter.SyncReAmoon(msg);
    }

    private static void OnMsgFireSkill(MsgBase msgBase)
    {
        MsgFireSkill msg = (MsgFireSkill)msgBase;
        // There is no local-id check, so the sender's own character also receives FireSkill.
        BaseCharacter player = GetCharacter(msg.id);
        if (player == null)
        {
           
            Debug.Log("玩家不存在 无法释放技能");
            return;
        }
        player.FireSkill(msg);
     }

    private static void OnMsgEnterBattleSucc(MsgBase msgBase) {
        MsgEnterBattleSucc msg = (MsgEnterBattleSucc)msgBase;
        
        // When succNumber reaches maxNumber the start event fires on every client. Only the owner
        // then requests weapons and wave 0, so those requests come from a single client.
        if (msg.succNumber >= msg.maxNumber)
        {
            StartBuding.startEvent.Invoke();
            if (owenerId == GameMain.Instance.id)
            {
                NetManager.Send(new MsgGenerateWepen());
                // Wave 0 matches curWeave, which Reset set to 0; OnMsgGenerateEnmys then
                // increments it for each wave received.
                NetManager.Send(new MsgRequlTime() { wave = 0 });
            }
        }
       
    }

    private static void OnMsgPlayerRelife(MsgBase msgBase)
    {
        MsgPlayerRelife msg = (MsgPlayerRelife)msgBase;
        BaseCharacter player = GetCharacter(msg.id);
        if (player == null)
        {
            Debug.Log("relife fail character not exit");
            return;
        }
        player.Relife(msg);
        DieEvent.relifeEvent.Invoke(player);
    }
    private static void OnMsgPlayerDie(MsgBase msgBase)
    {
        MsgPlayerDie msg = (MsgPlayerDie)msgBase;
        BaseCharacter player;
        if (msg.id == GameMain.Instance.id)
        {
            // GetCtrCharacter indexes the dictionary directly and throws if the local player is
            // absent, unlike GetCharacter, which returns null.
            player = GetCtrCharacter();
        }
        else
        {
            player = GetCharacter(msg.id);
        }
        // Keeps a repeated death message, or one for a player no longer here, from playing Die or
        // raising dieEvent.
        if (player == null || player.isDide)
        {
            return;
        }
        player.Die();
        DieEvent.dieEvent.Invoke(player);

    }
    private static void OnMsgJump(MsgBase msgBase)
    {
        MsgJump msg = (MsgJump)msgBase;
        BaseCharacter player = GetCharacter(msg.id);
        if (player == null)
        {
            Debug.Log("nump fail character not exit");
            return;
        }
        // Only remote characters replay the jump from h and v; the local player's own echo stops
        // here after the lookup.
        if (GameMain.Instance.id == msg.id)
        {
            return;
        }
        player.Jump(msg.h,msg.v);
    }


    private static void OnMsgGenerateWepen(MsgBase msgBase)
    {
        MsgGenerateWepen msg = (MsgGenerateWepen)msgBase;
        for (int i = 0; i < msg.wepenInfos.Length; i++)
        {
            // Each weapon goes through GenerateWepen, which looks up the spawn points again for
            // every entry.
            GenerateWepen(msg.wepenInfos[i]);

        }
    }

    private static void OnMsgChangeWepen(MsgBase msgBase)
    {
        MsgChangeWepen msg = (MsgChangeWepen)msgBase;
        BaseCharacter player = GetCharacter(msg.id);
        if (player == null)
        {
            Debug.Log("player not exit changewepen fail");
            return;
        }
        GameObject toWepen = GetWepen(msg.toWepenName);
        if (toWepen == null)
        {
            Debug.Log("wepen not exit");
            return;
        }
        // A weapon that already has an owner is left alone, so when two players claim the same
        // one, the message that arrives first wins.
        if (toWepen.GetComponent<BaseWepen>().owener != null)
        {
            return;
        }
        player.BindWepen(toWepen);
    }

    /// <summary>
    /// 获取武器
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject GetWepen(string name)
    {
        // Keys are weapon GameObject names, as registered by GenerateCharacter and GenerateWepen;
        // unknown names give null rather than an exception.
        if (wepens.ContainsKey(name))
        {
            return wepens[name];
        }
        return null;
    }

    private static void OnPlayerGetHit(MsgBase msgBase) {
        MsgPlayerGetHit msg = (MsgPlayerGetHit)msgBase;
        BaseCharacter player = GetCharacter(msg.id);
        if (player == null)
        {
            Debug.Log("player not exit get hit fail");
            return;
        }
        // There is no local-id check, so the local player's character also takes damage from this
        // message.
        player.GetHit(msg.damage);
    }

    private static void OnMsgSyncEnmy(MsgBase msgBase)
    {
        MsgSyncEnmy msg = (MsgSyncEnmy)msgBase;
        BaseMonster enmy = GetEnmy(msg.index);
        if (enmy == null)
        {
            Debug.Log("enmy is null OnMsgSyncEnmy Fill");
            return;
        }
        enmy.SyncPosition(msg);
    }
    private static void OnMsgEnmyDie(MsgBase msgBase)
    {
        Debug.Log("enmy die");
        MsgEnmyDie msg = (MsgEnmyDie)msgBase;
        BaseMonster enmy = GetEnmy(msg.index);
        if (enmy == null)
        {
            Debug.Log("enmy is null OnMsgDie Fill");
            return;
        }
        enmy.SyncDeath();
        enmys.Remove(msg.index);
        LmapManager.RemoveEnmyIdent(msg.index);
        // scorInfos is keyed by player id, so the killer id must belong to a player spawned in
        // EnterBattle or the indexer throws.
        scorInfos[msg.id].killNumber++;
        MykillNumber.reNumberEvt.Invoke();
        EnmyNumberText.enmyNumberDele.Invoke();
        // Every client updates its counters, but only the owner requests the next wave.
        if (GameMain.Instance.id != owenerId)
        {
            return;
        }
        // OnMsgGenerateEnmys increments curWeave per wave, so the requests for waves 1, 2 and 3
        // pass this check. After the fourth wave curWeave is 4 and clearing it requests nothing
        // more.
        if (enmys.Count == 0 && curWeave < 4)
        {
            RequlGenerateEnmy();
        }
    }
    public static void RequlGenerateEnmy()
    {
        // After n generated waves, curWeave equals n, and that value is sent as the wave to
        // request.
        NetManager.Send(new MsgRequlTime() { wave = curWeave});
    }

    private static void OnMsgHit(MsgBase msgBase)
    {
        MsgHit msg = (MsgHit)msgBase;
        BaseMonster enmy = GetEnmy(msg.targetNumber);
        if (enmy == null)
        {
            Debug.Log("enmy is null");
            return;
        }
        // The hp carried in the message replaces curHp before GetHit runs.
        enmy.curHp = msg.hp;
        enmy.GetHit(msg.id, msg.damage);

    }

    private static void OnMsgSetTarget(MsgBase msgBase)
    {
        MsgSetTarget msg = (MsgSetTarget)msgBase;
        BaseMonster mounster = GetEnmy(msg.index);
        BaseCharacter target = GetCharacter(msg.id);
        // The message is ignored when either side is unknown, for example a target player who has
        // already left.
        if(mounster==null||target == null)
        {
            return;
        }
        mounster.ChangeTarget(target.transform);
    }

    private static void OnMsgHoldFire(MsgBase msgBase)
    {
        MsgHoldFire msg = (MsgHoldFire)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        SyncCharacter syncCharacter = (SyncCharacter)GetCharacter(msg.id);
        if (syncCharacter == null)
        {
            return;
        }
        syncCharacter.SyncHoldFire(msg);
    }

    private static void OnMsgGenerateEnmys(MsgBase msgBase)
    {
        MsgGenerateEnmys msg = (MsgGenerateEnmys)msgBase;
        Debug.Log(msg.enmysIfs.Length);
        // curWeave counts waves received. curSyncTime goes back to 0 so SyncEnmysUpdate starts a
        // new round for this wave.
        curWeave++;
        curSyncTime = 0;
        for (int i = 0; i < msg.enmysIfs.Length; i++)
        {
            EnmysInfo enmyInfo = msg.enmysIfs[i];
            BaseMonster enmy = null;
            // Types 0, 1 and 2 pick the prefab and component; any other type is skipped and gets
            // no entry or marker.
            if (enmyInfo.type == 0)
            {
                 GameObject enmyObj = GameObject.Instantiate<GameObject>(ResourceFactory<GameObject>.LoadResource("Mounster_Spirit"));
                 // The object is named with the index string, the same value used as its key in
                 // enmys.
                 enmyObj.name = enmyInfo.index.ToString();
                 enmy = enmyObj.AddComponent<Gost>();
                enmy.index = enmyInfo.index;
                enmy.type = 0;
                // Both extra arguments come from the list position by integer division: i=9 gives
                // 9/4*2=4 and 9/32*2=0, and i=40 gives 20 and 2.
                enmy.SetStrtPos(enmyInfo.position,i/4*2,i/32*2);
                // Add throws if the server repeats an index that is still in enmys.
                enmys.Add(enmyInfo.index, enmy);
                LmapManager.GenerateEnmyIdent(enmy);
            }
            else if (enmyInfo.type == 1)
            {
                GameObject enmyObj = GameObject.Instantiate<GameObject>(ResourceFactory<GameObject>.LoadResource("Mounster_Tatan"));
                enmyObj.name = enmyInfo.index.ToString();
                enmy = enmyObj.AddComponent<Tatan>();
                enmy.index = enmyInfo.index;
                enmy.type = 1;
                enmy.SetStrtPos(enmyInfo.position, i/ 4 * 2, i/ 32 * 2);
                enmys.Add(enmyInfo.index, enmy);
                LmapManager.GenerateEnmyIdent(enmy);
            }
            else if (enmyInfo.type == 2)
            {
                GameObject enmyObj = GameObject.Instantiate<GameObject>(ResourceFactory<GameObject>.LoadResource("Mounster_FortGolem"));
                enmyObj.name = enmyInfo.index.ToString();
                enmy = enmyObj.AddComponent<FortGolem>();
                enmy.index = enmyInfo.index;
                enmy.type = 2;
                enmy.SetStrtPos(enmyInfo.position, i / 4 * 2, i / 32 * 2);
                enmys.Add(enmyInfo.index, enmy);
                LmapManager.GenerateEnmyIdent(enmy);

            }
        }
        EnmyNumberText.enmyNumberDele.Invoke();
        // This enables SyncEnmysUpdate; OnmsgEnterBattle switches it off again before the next
        // battle.
        startSyncEnmy = true;
    }

    private static void OnMsgAim(MsgBase msgBase)
    {
        MsgAim msg = (MsgAim)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        SyncCharacter syncCharacter = (SyncCharacter)GetCharacter(msg.id);
        if (syncCharacter == null)
        {
            return;
        }
        syncCharacter.SyncAim(msg);
    }


    private static void OnMsgSquat(MsgBase msgBase)
    {
        MsgSquat msg = (MsgSquat)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        SyncCharacter syncCharacter = (SyncCharacter)GetCharacter(msg.id);
        if (syncCharacter == null)
        {
            return;
        }
        syncCharacter.SyncSquat(msg);
    }


    private static void OnMsgReload(MsgBase msgBase)
    {
        MsgReload msg = (MsgReload)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        SyncCharacter syncCharacter = (SyncCharacter)GetCharacter(msg.id);
        if (syncCharacter == null)
        {
            return;
        }
        syncCharacter.SyncReload(msg);
    }


    private static void OnMsgFire(MsgBase msgBase)
    {
        MsgFire msg = (MsgFire)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        SyncCharacter syncCharacter = (SyncCharacter)GetCharacter(msg.id);
        if (syncCharacter == null)
        {
            return;
        }
        syncCharacter.SyncFire(msg);
    }


    private static void OnMsgSyncPlayer(MsgBase msgBase) {
        MsgSyncPlayer msg = (MsgSyncPlayer)msgBase;
        if (msg.id == GameMain.Instance.id)
        {
            return;
        }
        SyncCharacter syncCharacter =(SyncCharacter) GetCharacter(msg.id);
        if (syncCharacter ==null) {
            return;
        }
        // The local player's position is never overwritten from the network here, because its own
        // id returned above.
        syncCharacter.SyncPos(msg);
    }
    /// <summary>
    /// Destroys every spawned object and clears all tables and counters; startSyncEnmy and mapIndex
    /// are left unchanged.
    /// </summary>
    public static void Reset()
    {
        foreach (BaseCharacter character in characters.Values)
        {
            // The null checks skip entries whose GameObjects are already destroyed, which Unity's
            // overloaded == reports as null.
            if (character != null)
            {
                GameObject.Destroy(character.gameObject);
            }
        }
        characters.Clear();

        foreach (BaseMonster enmy in enmys.Values)
        {
            if (enmy != null)
            {
                GameObject.Destroy(enmy.gameObject);
            }
        }
        enmys.Clear();
        foreach (GameObject wepen in wepens.Values)
        {
            if (wepen != null)
            {
                GameObject.Destroy(wepen);
            }
        }
        wepens.Clear();
        scorInfos.Clear();
        LmapManager.ClearLmap();
        PlayerUiInfoManager.ClearInfos();
        owenerId = "";
        curSyncTime = 0;
        lastSendSyncTime = 0;
        curWeave = 0;

    }
    /// <summary>
    /// 添加角色
    /// </summary>
    /// <param name="id"></param>
    /// <param name="character"></param>
    public static void AddCharacter(string id,BaseCharacter character) {
        // Assigning through the indexer replaces an existing character with the same id instead of
        // throwing.
        characters[id] = character;
    }

    /// <summary>
    /// 移除角色
    /// </summary>
    /// <param name="id"></param>
    public static void RemoveCharacter(string id)
    {
        // This also removes the player's minimap marker and UI info; the caller destroys the
        // GameObject itself.
        characters.Remove(id);
        LmapManager.RemoveNumber(id);
        PlayerUiInfoManager.RemoveInfo(id);
    }
    /// <summary>
    /// 获取角色
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static BaseCharacter GetCharacter(string id)
    {
        if (characters.ContainsKey(id))
        {
            return characters[id];
        }
        return null;
    }
    /// <summary>
    /// 获取你自己的角色
    /// </summary>
    /// <returns></returns>
    public static BaseCharacter GetCtrCharacter()
    {
        // Throws if the local player's character has not been added yet.
        return characters[GameMain.Instance.id];
    }
    /// <summary>
    /// 独取怪物
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public static BaseMonster GetEnmy(int index)
    {
        if (enmys.ContainsKey(index))
        {
            return enmys[index];
        }
        return null;
    }
    /// <summary>
    /// 一名玩家离开对战
    /// </summary>
    /// <param name="msgBase"></param>
    private static void OnMsgLeaveBattle(MsgBase msgBase) 
    {
        MsgLeaveBattle msg = (MsgLeaveBattle)msgBase;
        // Ownership is taken from every leave message before the player lookup, so the new owner
        // is set even if that player was never spawned here.
        owenerId = msg.newOwnerId;
        BaseCharacter player = GetCharacter(msg.id);
        if (player == null)
        {
            return;
        }
        if (player.myWepen != null)
        {
            // The held weapon is dropped before the character is removed and destroyed, and it
            // keeps its entry in wepens.
            player.DropWepen(player.myWepen.gameObject);
        }
        RemoveCharacter(msg.id);
        GameObject.Destroy(player.gameObject);
    }

    
    /// <summary>
    /// 接受到了对战结果的协议
    /// </summary>
    /// <param name="msgBase"></param>
    static void OnMsgBattleResult(MsgBase msgBase)
    {
        Debug.Log("receive result ####################");
        MsgBattleResult msg = (MsgBattleResult)msgBase;
        // Result -1 opens ResultPanel with 0 and result 1 opens it with 1; any other value opens
        // nothing.
        if (msg.result == -1)
        {
            PanelManager.Open<ResultPanel>(0);
        }
        if (msg.result == 1)
        {
            PanelManager.Open<ResultPanel>(1);
        }
    }
    /// <summary>
    /// 进入战斗
    /// </summary>
    /// <param name="msgBase"></param>
    public static void OnmsgEnterBattle(MsgBase msgBase)
    {
        MsgEnterBattle msg = (MsgEnterBattle)msgBase;
        PanelManager.Close("RoomPanel");
        // EnterBattle is queued to run after the scene loads, and it unsubscribes itself first so
        // it runs only once per load.
        GameMain.Instance.lodeFinshTodo += EnterBattle;
        GameMain.Instance.LodeScene("SampleScene",msg);
        // Monster sync stays off until the first wave arrives in OnMsgGenerateEnmys.
        startSyncEnmy = false;
    }
    /// <summary>
    /// 进入战斗
    /// </summary>
    /// <param name="msgBase"></param>
    public static void EnterBattle(MsgBase msgBase)
    {
        GameMain.Instance.lodeFinshTodo -= EnterBattle;
        MsgEnterBattle msg = (MsgEnterBattle)msgBase;
        // Maps 0 and 1 select day or night scene settings; other ids change neither but are still
        // stored in mapIndex.
        if (msg.mapId == 0) {
            SceneConfig.Day();
        }
        else if (msg.mapId == 1)
        {
            SceneConfig.Night();
        }
        mapIndex = msg.mapId;
        GameMain.Instance.PlaySound("Sound_Battle");
        // Reset blanks owenerId, so the owner must be assigned after Reset; swapping the two lines
        // would lose the owner.
        Reset();
        owenerId = msg.owenerId;
        for (int i = 0; i < msg.players.Length; i++)
        {
            GenerateCharacter(msg.players[i]);
        }
        // Markers and UI info are built only after all players exist, since each one needs its
        // character.
        foreach (BaseCharacter character in characters.Values)
        {
            LmapManager.GeneratNumber(character);
            PlayerUiInfoManager.GenerateInfo(character);
        }
        // Reports that this client has finished spawning; OnMsgEnterBattleSucc acts once every
        // client has reported.
        NetManager.Send(new MsgEnterBattleSucc());
    }


    public static void GenerateCharacter(BattlePlayerInfo info)
    {
        GameObject characterObj = new GameObject("Player_" + info.id);
        BaseCharacter player = null;
        // Only the local player is put on the "character" layer and gets CtrlCharacter. Every
        // other id gets SyncCharacter, which the remote handlers rely on when they cast.
        if (info.id == GameMain.Instance.id)
        {
            characterObj.layer = LayerMask.NameToLayer("character");
            player = characterObj.AddComponent<CtrlCharacter>();
        }
        else
        {
            player = characterObj.AddComponent<SyncCharacter>();
        }
        player.hp = info.hp;
        player.curHp = info.hp;
        player.id = info.id;
        player.index = info.index;
        player.speed = info.speed;
        player.curSpeed = player.speed;
        player.playerName = info.name;
        player.transform.position = new Vector3(info.x, info.y, info.z);
        player.transform.eulerAngles = new Vector3(info.ex, info.ey, info.ez);
        Debug.Log("name" + info.characterName);
        player.Inint(info.characterName);

        ///这里生成默认武器
         GameObject gunObj = new GameObject("Gun" + info.id);
         // Each player starts with a Wepen_A gun named "Gun" plus the player id, registered under
         // that name so weapon messages can find it.
         gunObj.AddComponent<BaseWepen>().Inint("Wepen_A");
         wepens.Add(gunObj.name,gunObj);
         player.BindWepen(gunObj);
        AddCharacter(info.id,player);
        ScorInfo scorInfo = new ScorInfo() { id = info.id,killNumber=0};
        // Add throws on a repeated id within one battle; Reset empties scorInfos when each battle
        // starts.
        scorInfos.Add(scorInfo.id,scorInfo);
    }

    public static void GenerateWepen(WepenInfo info)
    {
        // The spawn-point holder is found and its Init rerun for every weapon. info.pos indexes
        // its mapWepenPos list, so an out-of-range pos throws.
        MapWeoenPos mapWeoenPos = GameObject.FindObjectOfType<MapWeoenPos>();
        mapWeoenPos.Init();
        List<Vector3> wepenPos = mapWeoenPos.mapWepenPos;
        GameObject wepenObj = new GameObject(info.wepenObjName);
        BaseWepen wepen = wepenObj.AddComponent<BaseWepen>();
        wepen.Inint(info.wepenTypeName);
        wepen.transform.position = wepenPos[info.pos];
        wepen.RayToLand();
        wepens.Add(wepenObj.name,wepenObj);
    }

    /// <summary>
    /// 同步怪物的更新
    /// </summary>
    public static void SyncEnmysUpdate()
    {
        // Nothing is sent before a wave arrives, when no monsters remain, or within syncInterval
        // (0.25 s) of the last send.
        if (enmys.Count <= 0 || !startSyncEnmy)
        {
            return;
        }
        if (Time.time - lastSendSyncTime < syncInterval)
        {
            return;
        }
        lastSendSyncTime = Time.time;
        int enmyCount = enmys.Count;
        int index = 0;
        // Each call syncs at most one monster: the first whose syncTimes equals curSyncTime. When
        // a full pass finds none, curSyncTime advances. With 3 monsters, calls 1 to 3 sync one
        // each, call 4 syncs none and moves to the next round, and call 5 syncs the first one
        // again.
        foreach (BaseMonster enmy in enmys.Values)
        {
            if (enmy.syncTimes == curSyncTime)
            {
                enmy.EnmySync();
                enmy.syncTimes++;
                return;
            }
            index++;
            if (index == enmyCount)
            {
                lastSendSyncTime = Time.time;
                curSyncTime++;
            }
        }
    }

}
