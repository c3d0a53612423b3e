/*
 * Runs the room lobby screen for four seats. OnShow finds the UI pieces, ties seat indices 1 to 4
 * to a name Text and a model anchor, wires the buttons, registers the network handlers and asks
 * the server for the room info and the local player's unlocked map. Server replies then drive the
 * display: room info clears and rebuilds every seat, ready and map messages patch it, and start or
 * leave results close the panel. The owner id, current map and unlocked map taken from those
 * replies decide what ChangeMap and OnStartClick do. OnClose removes the handlers that OnShow
 * registered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomPanel : BasePanel
{
    /// <summary>
    /// Groups one seat's widgets. The name Text's children 0, 1 and 2 are the head icon button, the
    /// ready marker and a Text whose object name holds the seated player's id. The Transform is the
    /// anchor that the character model is parented to.
    /// </summary>
    class PlayDt
    {
        public Text nameTx;
        public Transform ts;

        public PlayDt(Text text ,Transform transform)
        {
            nameTx= text;
            ts= transform;
        }
    }

    private Text name_1;
    private Text name_2;
    private Text name_3;
    private Text name_4;
    private Transform ts_1;
    private Transform ts_2;
    private Transform ts_3;
    private Transform ts_4;
    private Button startBt;
    private Text startText;
    private Button closeBt;
    private Transform content;
    /// <summary>
    /// Hidden template that is cloned once for each owned character in the selection scroll list.
    /// </summary>
    private GameObject contenItem;
    private Image owenerImage;
    /// <summary>
    /// Id of the room owner, set from whichever player info is flagged as owner. It is compared
    /// with GameMain.Instance.id to allow map changes and to choose between starting the battle and
    /// toggling ready.
    /// </summary>
    private string owenerId;
    private Transform mapContent;
    /// <summary>
    /// Map selected for the room, updated from room info and map change replies and sent with the
    /// start battle request.
    /// </summary>
    private int curMap;
    /// <summary>
    /// Hidden lock overlay template, cloned onto every map button above the player's unlocked map.
    /// </summary>
    private GameObject lockObj;
    /// <summary>
    /// Highest map index the local player may pick. ChangeMap refuses anything above it.
    /// </summary>
    private int playerCurMap;
    private Button openFriendPanelBt;
    private Transform friendsPanel;
    private Button closeFriendPanelBt;
    private Button addFriendBt;
    /// <summary>
    /// 玩家列表
    /// </summary>
    private Dictionary<int,PlayDt> players=new Dictionary<int,PlayDt>();
    /// <summary>
    /// Seconds left before another friend request may go to each player id. GeneratePlayerInfo
    /// seeds each id with 0 and AddCount counts it down.
    /// </summary>
    private Dictionary<string, float> addCount = new Dictionary<string, float>();
    public override void OnInit()
    {
        skinName ="Panel_RoomPanel";
        layer = PanelManager.Layer.Panel;
    }
    public override void OnShow(params object[] pare)
    {
        GameMain.Instance.PlaySound("Sound_RoomBg");
        name_1 = skin.transform.Find("Player1Name").GetComponent<Text>();
        name_2 = skin.transform.Find("Player2Name").GetComponent<Text>();
        name_3 = skin.transform.Find("Player3Name").GetComponent<Text>();
        name_4 = skin.transform.Find("Player4Name").GetComponent<Text>();
        ts_1 = skin.transform.Find("Player1Pos");
        ts_2 = skin.transform.Find("Player2Pos");
        ts_3 = skin.transform.Find("Player3Pos");
        ts_4 = skin.transform.Find("Player4Pos");
        startBt = skin.transform.Find("StartBt").GetComponent<Button>();
        startText = startBt.transform.GetChild(0).GetComponent<Text>();
        closeBt = skin.transform.Find("ExitBt").GetComponent<Button>();
        addFriendBt = skin.transform.Find("AddFridenBt").GetComponent<Button>();
        content = skin.transform.Find("CharacterPanel/Scroll View/Viewport/Content");
        contenItem = skin.transform.Find("CharacterPanel/ContenItem").gameObject;
        // The template stays hidden so that only its clones appear in the list.
        contenItem.SetActive(false);
        owenerImage= skin.transform.Find("OwenerImage").GetComponent<Image>();
        mapContent = skin.transform.Find("Scroll View/Viewport/Content");
        lockObj=skin.transform.Find("Lock").gameObject;
        lockObj.SetActive(false);
        openFriendPanelBt = skin.transform.Find("FriendBt").GetComponent<Button>();
        friendsPanel = skin.transform.Find("Panel_Friend");
        closeFriendPanelBt = friendsPanel.Find("Image/CloseBt").GetComponent<Button>();
        // The friend panel component is added at runtime and hidden before its Inint call. OnClose
        // later calls Destory on this same component.
        FriendsPanel friends= friendsPanel.gameObject.AddComponent<FriendsPanel>();
        friendsPanel.gameObject.SetActive(false);
        friends.Inint();


        PlayDt player1 = new PlayDt(name_1, ts_1);
        PlayDt player2 = new PlayDt(name_2, ts_2);
        PlayDt player3 = new PlayDt(name_3, ts_3);
        PlayDt player4 = new PlayDt(name_4, ts_4);

        // Seats are keyed 1 to 4. OnMsgGetRoomInfo walks keys 1 through Count, and
        // GeneratePlayerInfo looks seats up by the server's player index.
        players.Add(1, player1);
        players.Add(2, player2);
        players.Add(3, player3);
        players.Add(4, player4);

        startBt.onClick.AddListener(OnStartClick);
        closeBt.onClick.AddListener(OnCloseClick);
        // Only the first two map buttons are wired, as map ids 0 and 1. These are the same ids
        // that OnMsgChangeMap turns into day and night.
        mapContent.GetChild(0).GetComponent<Button>().onClick.AddListener(()=>ChangeMap(0));
        mapContent.GetChild(1).GetComponent<Button>().onClick.AddListener(()=>ChangeMap(1));
        openFriendPanelBt.onClick.AddListener(OnClickOpenFrPanel);
        closeFriendPanelBt.onClick.AddListener(OnClickCloseFrPanel);
        // The parent name is read when the button is clicked, not now. By then OnClickHeadBt has
        // moved the button under a seat's id holder, whose object name is that player's id.
        addFriendBt.onClick.AddListener(()=>OnClickAddFrBt(addFriendBt.transform.parent.name));


        // Handlers are registered before the two requests below, so their replies have somewhere
        // to go.
        NetManager.AddMsgListener("MsgGetRoomInfo", OnMsgGetRoomInfo);
        NetManager.AddMsgListener("MsgLeaveRoom", OnMsgLeaveRoom);
        NetManager.AddMsgListener("MsgStartBattle", OnMsgStartBattle);
        NetManager.AddMsgListener("MsgChangeReady", OnMsgChangeReady);
        NetManager.AddMsgListener("MsgChangeMap", OnMsgChangeMap);
        NetManager.AddMsgListener("MsgGetMyCurMap", OnMsgGetMyCurMap);
        NetManager.AddMsgListener("MsgPrivateChat", OnMsgGetChat);
        //发送消息获取房间信息
        NetManager.Send(new MsgGetRoomInfo());
        //每次进入房间发送消息获取可进入的地图
        NetManager.Send(new MsgGetMyCurMap());
        // Adds one selection entry per owned character key.
        foreach (string key in GameMain.Instance.owenedCharacter.Keys)
        {
            GenerateSelectItem(key);
        }
    }
    /// <summary>
    /// 头像背景按钮被点击
    /// </summary>
    /// <param name="parent"></param>
    private void OnClickHeadBt(Transform parent)
    {
        Debug.Log("clickhead");
        // Child 2 of the seat's name Text carries the player id as its object name, set in
        // GeneratePlayerInfo.
        Transform playerIdOb = parent.GetChild(2);
        // Clicking your own seat does nothing.
        if (GameMain.Instance.id == playerIdOb.name) return;
        // The add button is yellow for a player who is not yet a friend and gray for one already
        // in the friends list.
        addFriendBt.transform.GetComponent<Image>().color = Color.yellow;
        if (GameMain.Instance.friends.ContainsKey(playerIdOb.name))
        {
            addFriendBt.transform.GetComponent<Image>().color = Color.gray;
        }
        // A second click on the same seat toggles the add button. A click on a different seat
        // moves the button under that seat and shows it.
        if(addFriendBt.transform.parent== playerIdOb)
        {
            Debug.Log(addFriendBt.gameObject.name + "value" + addFriendBt.gameObject.activeSelf);
            addFriendBt.gameObject.SetActive(!addFriendBt.gameObject.activeSelf);
            Debug.Log(addFriendBt.gameObject.activeSelf + "aft");
            return;
        }
        addFriendBt.transform.SetParent(playerIdOb);
        addFriendBt.transform.localPosition = Vector3.zero;
        addFriendBt.transform.gameObject.SetActive(true);
    }
    /// <summary>
    /// 点击添加按钮
    /// </summary>
    /// <param name="id"></param>
    private void OnClickAddFrBt(string id)
    {
        if (GameMain.Instance.friends.ContainsKey(id))
        {
            PanelManager.Open<TipPanel>("你和Ta已经是好友了");
            return;
        }
        // A positive cooldown is shown truncated to whole seconds, so 7.6 remaining is shown as 7.
        if(addCount[id]>0)
        {
            int count = (int)addCount[id];
            string str = "请等待对方回应,还有" + count + "秒后可再次发送添加好友请求";
            PanelManager.Open<TipPanel>(str);
            return;
        }
        NetManager.Send(new MsgAddFriend { targetId= id });
        // The cooldown starts only after the request has been sent.
        StartCoroutine(AddCount(id));
    }
    /// <summary>
    /// 添加好友10s冷却倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator  AddCount(string id)
    {
        // Starts at 10 seconds and loses each frame's delta time, so at 60 fps it runs for about
        // 600 frames. The final clamp to 0 removes the negative value left by the last
        // subtraction.
        addCount[id] = 10;
        while(addCount[id]>0)
        {
            addCount[id] -= Time.deltaTime;
            yield return null;
        }
        addCount[id] = 0;
    }
    /// <summary>
    /// 聊天消息回调
    /// </summary>
    private void OnMsgGetChat(MsgBase msgBase)
    {
        // The unread marker (child 0) is set only while the open button is visible. That button is
        // hidden while the friend panel is open.
        if (openFriendPanelBt.gameObject.activeSelf)
        {
            openFriendPanelBt.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 关闭好友面板
    /// </summary>
    private void OnClickCloseFrPanel()
    {
        openFriendPanelBt.gameObject.SetActive(true);
        friendsPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开好友面板
    /// </summary>
    private void OnClickOpenFrPanel()
    {
        // Opening the panel clears the unread marker before hiding the button.
        openFriendPanelBt.transform.GetChild(0).gameObject.SetActive(false);
        openFriendPanelBt.gameObject.SetActive(false);
        friendsPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// 获取当前地图是否可进入
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgGetMyCurMap(MsgBase msgBase)
    {
        Debug.Log("receive map");
        MsgGetMyCurMap msg = (MsgGetMyCurMap)msgBase;
        playerCurMap = msg.map;
        // Puts a lock clone on every map button whose index is above msg.map. For example, with
        // msg.map = 0 and two buttons, only button 1 gets a lock.
        for (int i = 0;i< mapContent.childCount;i++)
        {
            if(i>msg.map)
            {
                Debug.Log("lock");
                GameObject obj = Instantiate(lockObj);
                obj.transform.SetParent(mapContent.GetChild(i));
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale=Vector3.one;
                obj.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 切换地图回调
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgChangeMap(MsgBase msgBase)
    {
        MsgChangeMap msg = (MsgChangeMap)msgBase;
        curMap = msg.mapId;
        // Map 0 switches the scene to day and map 1 to night. Any other id updates curMap but
        // leaves the scene settings as they are.
        if(msg.mapId==0)
        {
            SceneConfig.Day();
        }
        else if(msg.mapId==1)
        {
            SceneConfig.Night();
        }
    }

    /// <summary>
    /// 修改玩家准备状态信息合集
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgChangeReady(MsgBase msgBase)
    {
        MsgChangeReady readys= (MsgChangeReady)msgBase;
        for(int i = 0;i< readys.readyInfo.Length;i++)
        {
            ChangeReady(readys.readyInfo[i]);
        }
    }
    /// <summary>
    /// 开始战斗回调
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgStartBattle(MsgBase msgBase)
    {
        MsgStartBattle msgStart = (MsgStartBattle)msgBase;
        // A result of 0 means the battle started and the panel closes. Any other result keeps the
        // panel open and shows a tip.
        if(msgStart.result==0)
        {
            Close();
        }
        else
        {
            PanelManager.Open<TipPanel>("所有玩家准备才可以开始游戏");
        }
    }
    /// <summary>
    /// 退出房间回调
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgLeaveRoom(MsgBase msgBase)
    {
        MsgLeaveRoom msgLeave=(MsgLeaveRoom)msgBase;
        // On success the hall panel opens before this panel closes. On failure the player stays in
        // the room.
        if(msgLeave.result==0)
        {
            PanelManager.Open<TipPanel>("退出房间");
            PanelManager.Open<HallPanel>();
            Close();
        }
        else
        {
            PanelManager.Open<TipPanel>("退出房间失败");
        }
    }
    /// <summary>
    /// 获取房间信息回调函数
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgGetRoomInfo(MsgBase msgBase)
    {
        MsgGetRoomInfo msgGetRoomInfo= (MsgGetRoomInfo)msgBase;
        curMap = msgGetRoomInfo.map;
        // Uses the same map-to-scene mapping as OnMsgChangeMap.
        if (msgGetRoomInfo.map==0)
        {
            SceneConfig.Day();
        }
        else if(msgGetRoomInfo.map==1)
        {
            SceneConfig.Night();
        }
        // Resets every seat before rebuilding. It hides the head icon and ready marker, blanks the
        // id holder's name and text and the player name, and destroys all models under the anchor.
        // Destroy takes effect at the end of the frame, so iterating the anchor's children while
        // destroying them is fine.
        for(int i=1;i<players.Count+1;i++)
        {
            players[i].nameTx.transform.GetChild(0).gameObject.SetActive(false);
            players[i].nameTx.transform.GetChild(1).gameObject.SetActive(false);
            players[i].nameTx.transform.GetChild(2).name = "";
            players[i].nameTx.transform.GetChild(2).GetComponent<Text>().text = "";
            players[i].nameTx.text = "";
            foreach(Transform model in players[i].ts)
            {
                Debug.Log("dstory");
                Destroy(model.gameObject);
            }
        }
        // With no player list, every seat stays empty.
        if (msgGetRoomInfo.players == null) return;
        for(int i=0;i< msgGetRoomInfo.players.Length;i++)
        {
            GeneratePlayerInfo(msgGetRoomInfo.players[i]);
        }
        // If the seat holding the add friend button is empty after the rebuild, its id holder's
        // name was blanked above, so the button is hidden.
        if (addFriendBt.transform.parent.name=="")
            addFriendBt.gameObject.SetActive(false);
    }
    /// <summary>
    /// 切换地图
    /// </summary>
    /// <param name="map"></param>
    public void   ChangeMap(int map)
    {
        // The checks run in order: same map, locked map, then owner. So an owner with playerCurMap
        // 0 who picks map 1 gets the lock tip. curMap changes only when the server's MsgChangeMap
        // reply arrives.
        soundPlayer.PlayAudio("Sound_Bt");
        //切换的地图和当前一样 则不切换
        if (curMap== map) return;
        if(map>playerCurMap)
        {
            PanelManager.Open<TipPanel>("锁定 请先通关前置关卡");
            return;
        }
        if (GameMain.Instance.id!=owenerId)
        {
            PanelManager.Open<TipPanel>("只有房主可以修改地图");
            return;
        }
        NetManager.Send(new MsgChangeMap { mapId=map });
    }
    /// <summary>
    /// 退出按钮点击
    /// </summary>
    private void OnCloseClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        NetManager.Send(new MsgLeaveRoom());
    }
    /// <summary>
    /// 开始按钮点击
    /// </summary>
    private void OnStartClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // The owner requests the battle on the current map. Anyone else sends a ready toggle with
        // no payload and waits for the server's MsgChangeReady reply.
        if (GameMain.Instance.id==owenerId)
        {  
            NetManager.Send(new MsgStartBattle {map=curMap });
        }
        else
        {
            NetManager.Send(new MsgChangeReady());
        }
    }
    public override void OnClose()
    {
        // Tears down the friend panel, stops the room sound and removes the handlers registered in
        // OnShow.
        friendsPanel.GetComponent<FriendsPanel>().Destory();
        GameMain.Instance.CanselPlaySound();
        NetManager.RemoveMsgListener("MsgGetRoomInfo", OnMsgGetRoomInfo);
        NetManager.RemoveMsgListener("MsgLeaveRoom", OnMsgLeaveRoom);
        NetManager.RemoveMsgListener("MsgStartBattle", OnMsgStartBattle);
        NetManager.RemoveMsgListener("MsgChangeReady", OnMsgChangeReady);
        NetManager.RemoveMsgListener("MsgChangeMap", OnMsgChangeMap);
        NetManager.RemoveMsgListener("MsgGetMyCurMap", OnMsgGetMyCurMap);
        NetManager.RemoveMsgListener("MsgPrivateChat", OnMsgGetChat);
    }
    /// <summary>
    /// 生成角色信息
    /// </summary>
    /// <param name="playerInfo"></param>
    public void GeneratePlayerInfo(PlayerInfo playerInfo)
    {
        // Picks the seat by the server's player index. The model is loaded by character name and
        // placed at the anchor with zero local position and rotation.
        PlayDt play = players[playerInfo.index];
        GameObject Character = Instantiate(ResourceFactory<GameObject>.LoadResource(playerInfo.characterName));
        Character.transform.SetParent(play.ts);
        Character.transform.localPosition = Vector3.zero;
        Character.transform.localEulerAngles = Vector3.zero;
        // The weapon mount is found by a fixed bone path inside the model. The weapon instantiated
        // below is parented there.
        Transform rightHand = Character.transform.Find("Root/Hips/Spine_01/Spine_02/Spine_03/Clavicle_R/Shoulder_R/Elbow_R/Hand_R/MainWepen");
        Debug.Log(play + "dt");
        Text name = play.nameTx;
        Image headIco = play.nameTx.transform.GetChild(0).GetComponent<Image>();
        Button headBt= play.nameTx.transform.GetChild(0).GetComponent<Button>();
        Image ready = play.nameTx.transform.GetChild(1).GetComponent<Image>();
        // Stores the player id as the id holder's object name, which OnClickHeadBt and the add
        // button read back.
        play.nameTx.transform.GetChild(2).gameObject.name = playerInfo.id;
        // The seat's head button lives on across rebuilds, so old listeners are cleared first to
        // avoid piling up handlers.
        headBt.onClick.RemoveAllListeners();
        headBt.onClick.AddListener(()=>OnClickHeadBt(headBt.transform.parent));
        // Seeds a zero cooldown so that OnClickAddFrBt finds an entry for every player shown.
        if (!addCount.ContainsKey(playerInfo.id))
        {
            addCount.Add(playerInfo.id, 0f);
        }
        //名称 头像 武器
        GameObject wepon = Instantiate(ResourceFactory<GameObject>.LoadResource("Wepen_A"));
        wepon.transform.SetParent(rightHand);
        wepon.transform.localPosition = Vector3.zero;
        wepon.transform.localScale = Vector3.one;
        wepon.transform.localEulerAngles = Vector3.zero;
        name.text = playerInfo.playerName;
        headIco.sprite = ResourceFactory<Sprite>.LoadResource(playerInfo.playerImage);
        headIco.gameObject.SetActive(true);
        // The name colour is set in layers: white by default, yellow for the local player, and red
        // for the owner, which replaces yellow.
        name.color = Color.white;
        // The start button label follows the local player's ready flag. If the local player is the
        // owner, it is overwritten with the start label.
        if (playerInfo.id==GameMain.Instance.id)
        {
            name.color = Color.yellow;
            if(playerInfo.ready==1)
            {
                startText.text = "已准备";
            }
            else
            {
                startText.text = "准备";
            }
            //判断当前客户端是不是房主
            if(playerInfo.isOwner==1)
            {
                startText.text="开始游戏";
            }
        }
        // For the owner, this records the owner id and moves the owner badge under the head icon,
        // 60 units above its centre. The owner's ready marker stays hidden from the reset. Other
        // players' markers follow their ready flag.
        if(playerInfo.isOwner==1)
        {
            owenerId = playerInfo.id;
            name.color = Color.red;
            owenerImage.transform.SetParent(headIco.transform);
            owenerImage.transform.localScale = Vector3.one;
            owenerImage.transform.localPosition = new Vector3(0, 60, 0);
        }
        else
        {
            ready.gameObject.SetActive(playerInfo.ready==1);
        }
    }
    /// <summary>
    /// 切换准备状态
    /// </summary>
    /// <param name="readyInfo"></param>
    public void ChangeReady(ReadyInfo readyInfo)
    {
        //房主不需要改变状态 默认为准备状态
        if (readyInfo.id == owenerId) return;
        // Looks up the seat by index. The owner was already skipped above, so the owner's marker
        // is never shown.
        Image ready = players[readyInfo.index].nameTx.transform.GetChild(1).GetComponent<Image>();
        // Only the local player's change updates the start button label. Every change updates the
        // seat's ready marker.
        if (readyInfo.id == GameMain.Instance.id)
        {
            if (readyInfo.ready == 1)
            {
                startText.text = "已准备";
            }
            else
            {
                startText.text = "准备";
            }
        }
        ready.gameObject.SetActive(readyInfo.ready == 1);
    }
    /// <summary>
    /// 生成角色选择滑动条item
    /// </summary>
    /// <param name="name"></param>
    public void  GenerateSelectItem(string name)
    {
        Debug.Log(name);
        // Clones the hidden template into the scroll content. Its sprite is "CharImage_" plus the
        // character name, and clicking it sends that name.
        GameObject obj = Instantiate(contenItem);
        obj.transform.SetParent(content);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
        obj.transform.GetComponent<Image>().sprite = ResourceFactory<Sprite>.LoadResource("CharImage_" + name);
        obj.transform.GetComponent<Button>().onClick.AddListener(() => OnItemClick(name));
    }
    /// <summary>
    /// 滑动条点击回调  切换选择角色 发送消息给服务器
    /// </summary>
    /// <param name="name"></param>
    private void OnItemClick(string name)
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // Reads the character config file only when this character's entry is not yet loaded. The
        // lookup below then runs before the change is sent.
        if (!ConfigFileManager.configDic.ContainsKey("Character_" + name))
        {
            ConfigFileManager.ReadFile("Config_Character");
        }
        _ = ConfigFileManager.configDic["Character_" + name];
        NetManager.Send(new MsgChangeCharacter() { name = name });
    }
}
