/*
 * Holds the logged-in player's state and drives the network loop, kept alive across scenes. Start
 * restores saved play time and the music setting, registers network listeners, initialises the
 * panel, battle and tip managers, opens the login panel and connects. Update pumps NetManager
 * every frame and checks the connection every three seconds. Scene changes pass through a loading
 * scene. An optional message is then handed to lodeFinshTodo once the target scene has finished
 * loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMain : MonoBehaviour
{
    public delegate void LodeDel(MsgBase msgBase);

    public string id = "";
    public string playerName = "";
    public string playerImage = "";
    /// <summary>
    /// Run by LodeTarScene with the first extra argument given to LodeScene. ResultPanel adds
    /// ReRoomEvent here, and ReRoomEvent removes itself.
    /// </summary>
    public LodeDel lodeFinshTodo;
    public static GameMain gameMain;
    public AsyncOperation async;
    public SoundPlayer soundPlayer;
    public int coin=0;

    public Dictionary<string, bool> owenedCharacter = new Dictionary<string, bool>();

    public Dictionary<string, bool> friends = new Dictionary<string, bool>();
    public bool isPlayAudioAllowed=false;
    public float checkNetTime=0;

    public bool isTour; 
    public float playTime; 
    /// <summary>
    /// Finds the scene's GameMain on first access and caches it in gameMain. It returns null if
    /// none exists.
    /// </summary>
    public static GameMain Instance
    {
        get
        {
            if (gameMain == null)
            {
                gameMain = FindObjectOfType<GameMain>();
            }
            return gameMain;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Writes the accumulated playTime back to PlayerPrefs when the application exits.
        Application.quitting += SaveTime;
        if(PlayerPrefs.HasKey("playTime"))
        {
            playTime= PlayerPrefs.GetFloat("playTime");
            Debug.Log(playTime.ToString()+"gettime");
        }
        // A stored value of 0 enables audio. That includes the default of 0 when the key is
        // absent. Any other value disables it.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            isPlayAudioAllowed = true;
        }
        else
            isPlayAudioAllowed = false;
        DontDestroyOnLoad(this.gameObject);
        NetManager.AddEventListener(NetManager.NetEvent.Close, OnConnectClose);
        NetManager.AddMsgListener("MsgKick", OnMsgKick);
        NetManager.AddMsgListener("MsgAddFriend", OnMsgAddFriend);
        NetManager.AddMsgListener("MsgAddFriendResult", OnMsgAddFriendResult);
        NetManager.AddMsgListener("MsgInviteInRoom", OnMsgInviteInRoom);
        NetManager.AddMsgListener("MsgInviteInRoomValue", OnMsgInviteInRoomValue);
        NetManager.AddMsgListener("MsgIdentifi", OnMsgIdentfi);
        NetManager.AddMsgListener("MsgLockTourCount", OnMsgLockCount);

        // MessageTipManager.Init looks up GameMain/Canvas/Message. This object must therefore be
        // named GameMain and have that child before any tip is generated.
        PanelManager.Init();
        BattleManager.Init();
        MessageTipManager.Init();

        PanelManager.Open<LoginPanel>();
        NetManager.Connect(PlayerPrefs.GetString("serverIp", "203.0.113.10"), PlayerPrefs.GetInt("serverPort", 105));

        soundPlayer = GetComponent<SoundPlayer>();
        if (soundPlayer == null)
        {
            soundPlayer = gameObject.AddComponent<SoundPlayer>();
        }
        soundPlayer.Init();
    }

    private void OnMsgLockCount(MsgBase msgBase)
    {
        Debug.Log("qyit");
        Application.Quit();
    }
    private void OnMsgIdentfi(MsgBase msgBase)
    {
        MsgIdentifi msg = (MsgIdentifi)msgBase;
        // A value of 0 does nothing. Otherwise the message's player id is stored, a tip is shown
        // and the identification panel opens.
        if (msg.value == 0)
        {
            return;
        }
        id = msg.playerid;
        MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("来自服务器", "抱歉 你还未实名认证");
        PanelManager.Open<IdentifiPanel>();
    }

    private void OnMsgInviteInRoomValue(MsgBase msgBase)
    {
        Debug.Log("getresult");
        MsgInviteInRoomValue msg = (MsgInviteInRoomValue)msgBase;
        // A valeu of 0 shows nothing. MessageInviteTip sends 1 plus a reason text on refusal, and
        // that reason is shown here under the sender's name.
        if (msg.valeu ==0)
        {
            return;
        }
        MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("来自" + msg.name, msg.resion);

    }

    private void OnMsgInviteInRoom(MsgBase msgBase)
    {
        MsgInviteInRoom msg = (MsgInviteInRoom)msgBase;
        MessageTipManager.GenerateNewTipMesg<MessageInviteTip>(msg.name, msg.roomid, msg.id);
    }

    private void OnMsgAddFriendResult(MsgBase msgBase)
    {
        MsgAddFriendResult msg = (MsgAddFriendResult)msgBase;
        string tipMesg;
        // Result 0 adds a friend. If this player is the target, the requester's Id is stored.
        // Otherwise the target's id is stored. A refusal is shown only to the target, and other
        // players get no tip.
        if (msg.result == 0)
        {
            if (msg.targerId == id)
            {
                tipMesg = "你和" + msg.name + "成为好友了";
                friends[msg.Id] = true;
            }
            else
            {
                tipMesg = "你和" + msg.targetName + "成为好友了";
                friends[msg.targerId] = true;
            }
        }
        else
        {
            if (msg.targerId == id)
            {
                tipMesg = "对方拒绝了你...";
            }
            else
                return;
        }
        MessageTipManager.GenerateNewTipMesg<MessageAddFrResultTip>(tipMesg);
    }

    private void OnMsgAddFriend(MsgBase msgBase)
    {
        MsgAddFriend msg = (MsgAddFriend)msgBase;
        MessageTipManager.GenerateNewTipMesg<MessageAddFriend>(msg.name, msg.Id);
    }

    // Update is called once per frame
    void Update()
    {
        NetManager.Update();
        CheckConnect();

    }
    public void StartCountTime()
    {
        StartCoroutine(CheckTimeOut());
    }

    public IEnumerator CheckTimeOut()
    {
        bool hadTip = false;
        // Adds frame time until playTime reaches 3600. A single warning appears once it passes
        // 3540, for example 3540.5 gives (int)59.5 = 59 seconds left. Then MsgLockTourCount is
        // sent, and a MsgLockTourCount received later is handled by OnMsgLockCount, which quits.
        while (playTime < 3600)
        {
            playTime += Time.deltaTime;
            if (playTime > 3540 && !hadTip)
            {
                string mag= string.Format("{0}秒后你将被强制退出",(int)Mathf.Clamp(3600 - playTime, 0, 60));
                MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("提示", mag);
                hadTip = true;
            }
            yield return null;
        }
        NetManager.Send(new MsgLockTourCount { id = id});
        
    }

    public void SaveTime()
    {
        PlayerPrefs.SetFloat("playTime",playTime);
    }

    public void CheckConnect()
    {
        checkNetTime += Time.deltaTime;
        // The check runs only after 3 seconds have built up. The timer resets after each check,
        // whether or not the connection is up.
        if (checkNetTime < 3.0f) return;
        if (!NetManager.IsConnected())
        {
            PanelManager.Open<NetTipPanel>();
        }
        checkNetTime = 0;
    }

    public void PlaySound(string name)
    {
        soundPlayer.PlayAudioLoop(name);
    }
    public void CanselPlaySound()
    {
        soundPlayer.CanselPlayAudio();
    }

    private void OnMsgKick(MsgBase msgBase)
    {
        PanelManager.Open<TipPanel>("你的账号已在其它设备登录");
    }

    public void ReRoomEvent(MsgBase msg)
    {
        NetManager.Send(msg);
        NetManager.Send(new MsgGetDate { });
        // Unsubscribing makes the re-room request go out for a single scene load only.
        lodeFinshTodo -= ReRoomEvent;
    }
    private void OnConnectClose(string err)
    {
        Debug.Log("断开连接");
    }

    public void LodeScene(string name, params object[] pram)
    {
        CanselPlaySound();
        StartCoroutine(StartLoadScene(name, pram));
    }
    private IEnumerator StartLoadScene(string scName, params object[] pram)
    {
        // Waits for the intermediate LodeScene to load, then starts the target scene's async load,
        // which is kept in async.
        yield return SceneManager.LoadSceneAsync("LodeScene");
        StartCoroutine(LodeTarScene(scName, pram));
       
    }
    private IEnumerator LodeTarScene(string name,params object[] pram)
    {
        async = SceneManager.LoadSceneAsync(name);
        while (!async.isDone)
        {
            yield return null;
        }
        // Only the first extra argument is used, and it must be a MsgBase. With no arguments no
        // callback runs.
        if (pram.Length >= 1)
        {
            lodeFinshTodo((MsgBase)pram[0]);
        }
    }
}
