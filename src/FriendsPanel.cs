/*
 * Drives the friends list and private chat. Inint wires up the child objects, hides the templates,
 * registers three network handlers and asks the server for the friend list. Each FriendInfo
 * becomes a cloned list entry. Once per id it also gets a hidden chat pane, stored in
 * messageContents, and a zeroed invite cooldown, stored in inviteCds. Clicking an entry sets curId
 * from the entry's Id child and shows that pane, and the invite and send buttons then act on
 * curId. Destory removes the handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FriendsPanel : MonoBehaviour {

    private Button invateBt;
    private Button talkBt;

    private GameObject friendGo;

    /// <summary>
    /// Maps a friend id to the Viewport/Content Transform of that friend's chat pane; chat lines
    /// are parented here, and the pane itself sits two parents up.
    /// </summary>
    private Dictionary<string, Transform> messageContents = new Dictionary<string, Transform>();
    /// <summary>
    /// Maps a friend id to its remaining invite cooldown in seconds; 0 means an invite may be sent.
    /// </summary>
    private Dictionary<string, float> inviteCds = new Dictionary<string, float>();

    private Transform functionTs;
    private Transform messagePanel;
    private GameObject messageCont;

    private GameObject messageOther;
    private GameObject messageMy;

    private InputField input;
    private Button sendBt;

    private Transform friendContent;
    private GameObject curMessagePane;

    private string curId;
    /// <summary>
    /// 初始化
    /// </summary>
    public void Inint()
    {
        // Each path is looked up once here; a missing child makes the GetComponent or gameObject
        // access that follows throw.
        functionTs = transform.Find("Founction");

        invateBt = transform.Find("Founction/Content/InvateBt").GetComponent<Button>();
        talkBt = transform.Find("Founction/Content/TalkBt").GetComponent<Button>();

        friendGo = transform.Find("FriendInfo").gameObject;

        messagePanel = transform.Find("MessageItem");
        messageCont = messagePanel.Find("MessagePanel").gameObject;
        messageCont.SetActive(false);
        messageOther = messagePanel.Find("OtherMsg").gameObject;
        messageMy = messagePanel.Find("MyMsg").gameObject;
        input = messagePanel.Find("InputField").GetComponent<InputField>();
        sendBt = messagePanel.Find("SendBt").GetComponent<Button>();
        friendContent = transform.Find("Scroll View/Viewport/Content");

        // The originals serve as templates for Instantiate, so they stay hidden and only their
        // clones are shown.
        messagePanel.gameObject.SetActive(false);
        messageMy.SetActive(false);
        messageOther.SetActive(false);
        friendGo.SetActive(false);
        functionTs.gameObject.SetActive(false);

        invateBt.onClick.AddListener(OnClickInvateBt);
        talkBt.onClick.AddListener(OnClickTalkBt);
        sendBt.onClick.AddListener(OnClickSendBt);

        NetManager.AddMsgListener("MsgGetFriendsInfo", OnMsgGetFriendsInfo);
        NetManager.AddMsgListener("MsgPrivateChat", OnMsgPrivateChat);
        NetManager.AddMsgListener("MsgGetNewFriendInfo", OnMsgGetNewFriendInfo);
        NetManager.Send(new MsgGetFriendsInfo());
    }

    private void OnMsgGetNewFriendInfo(MsgBase msgBase)
    {
        var msg = (MsgGetNewFriendInfo)msgBase;
        // A friend already listed keeps the entry it has.
        if (messageContents.ContainsKey(msg.info.id))
            return;
        GeneratFriendInfo(msg.info);
    }

    private void OnMsgPrivateChat(MsgBase msgBase)
    {
        Debug.Log("private");
        var msg = (MsgPrivateChat)msgBase;
        // A non-zero result shows the tip and echoes nothing.
        if(msg.result != 0)
        {
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("抱歉...", "目前不支持离线发送");
            return;
        }
        // A message whose sender Id is the local player is shown as our own line in the target's
        // pane; otherwise it goes to the sender's pane. Either lookup throws KeyNotFoundException
        // when that id has no pane.
        if(msg.Id == GameMain.Instance.id)
        {
            var line= Instantiate(messageMy);
            var text = "我:" + msg.message;
            var home = messageContents[msg.targetId];
            line.transform.GetChild(0).GetComponent<Text>().text = text;
            line.transform.SetParent(home);
            line.transform.localScale = Vector3.one;
            line.transform.localPosition = Vector3.zero;
            line.SetActive(true);
        }
        else
        {
            var line = Instantiate(messageOther);
            var text = msg.name + ":" + msg.message;
            var home = messageContents[msg.Id];
            line.transform.GetChild(0).GetComponent<Text>().text = text;
            line.transform.SetParent(home);
            line.transform.localScale = Vector3.one;
            line.transform.localPosition = Vector3.zero;
            line.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新好友列表
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgGetFriendsInfo(MsgBase msgBase)
    {
        var msg = (MsgGetFriendsInfo)msgBase;
        // The function menu may sit under an entry; it is taken back before the entries go.
        functionTs.gameObject.SetActive(false);
        functionTs.SetParent(transform);
        if(friendContent.childCount>0)
        {
            // Entries are destroyed from the last index down; Destroy is deferred to the end of
            // the frame, so childCount stays fixed during the loop.
            for (int i = friendContent.childCount-1; i >= 0; i--)
            {
                Destroy(friendContent.GetChild(i).gameObject);
            }
        }
        var count = msg.infos.Length; 
        for (int i = 0; i < count; i++)
        {
            var info = msg.infos[i];
            GeneratFriendInfo(info);
            // Records each listed id in GameMain's friends map; ids already present keep their
            // value.
            if(!GameMain.Instance.friends.ContainsKey(msg.infos[i].id))
            {
                GameMain.Instance.friends[msg.infos[i].id] = true;
            }

        }
    }
    /// <summary>
    /// 生成好友条目
    /// </summary>
    private void GeneratFriendInfo(FriendInfo info)
    {
        var go = Instantiate(friendGo);
        var showText = go.transform.Find("Text").GetComponent<Text>();
        var showImage = go.transform.Find("Image").GetComponent<Image>();
        var bt = go.transform.Find("Button").GetComponent<Button>();
        var idGo = go.transform.Find("Id").gameObject;

        showText.text = info.name;
        showImage.sprite = ResourceFactory<Sprite>.LoadResource(info.headImage);
        // An empty headImage replaces the sprite loaded above with the disconnected head image.
        if (info.headImage == "")
        {
            showImage.sprite = ResourceFactory<Sprite>.LoadResource("HeadImage_disconect");
        }
        // The Id child carries the friend id as its object name; OnClickFriendBt reads it back as
        // child index 3, so the template's child order matters.
        idGo.name = info.id;

        // The lambda captures this entry's own go, so each button reports its own Transform.
        bt.onClick.AddListener(() =>
        {
            OnClickFriendBt(go.transform);
        });
        go.transform.SetParent(friendContent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);

        // A list refresh keeps the chat pane and invite cooldown an id already has.
        if (messageContents.ContainsKey(info.id))
            return;
        // The pane clone starts hidden under messagePanel and is reached later through its
        // Viewport/Content child.
        var pane = Instantiate(messageCont);
        var point = pane.transform.Find("Viewport/Content");
        messageContents.Add(info.id, point);
        pane.SetActive(false);
        pane.transform.SetParent(messagePanel);
        pane.transform.localPosition = Vector3.zero;
        pane.transform.localScale = Vector3.one;
        // Added together with the pane, so both maps hold the same ids.
        inviteCds.Add(info.id,0.0f);
    }


    public void RemoveFunction(string name)
    {
        // Only the name "invate" has an effect: the invite button turns gray and its Button
        // component is disabled, so it stops responding.
        if(name =="invate")
        {
            invateBt.GetComponent<Image>().color = Color.gray;
            invateBt.enabled = false;
        }
    }
    
    /// <summary>
    /// 点击好友列表
    /// </summary>
    public void OnClickFriendBt(Transform parent)
    {
        // Only one chat pane is visible at a time, so the previous one is hidden first.
        if(curMessagePane!=null)
        {
            curMessagePane.SetActive(false);
        }
        curId = parent.GetChild(3).name;
        Debug.Log(messageContents[curId] + "?");
        // Content's parent is Viewport, and Viewport's parent is the pane clone itself.
        curMessagePane = messageContents[curId].parent.parent.gameObject;
        curMessagePane.SetActive(true);
        // Clicking the entry that already holds the function menu hides the menu and the chat
        // panel. Clicking another entry moves the menu under it, 230 units to the right.
        if(functionTs.parent == parent)
        {
            functionTs.gameObject.SetActive(false);
            functionTs.SetParent(transform);
            messagePanel.gameObject.SetActive(false);
            return;
        }
        else
        {
            functionTs.SetParent(parent);
            functionTs.localPosition = new Vector3(230, 0, 0);
            functionTs.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 对话面板
    /// </summary>
    public void OnClickTalkBt()
    {
        // Toggles the chat panel; the pane chosen in OnClickFriendBt is already active inside it.
        messagePanel.gameObject.SetActive(!messagePanel.gameObject.activeSelf);
    }
    /// <summary>
    /// 邀请进入房间
    /// </summary>
    public void OnClickInvateBt()
    {
        if (inviteCds[curId] > 0.0f)
        {
            // Example: with 3.7 seconds left, the cast truncates and the tip reads 请3秒后再试.
            var result = "请" +(int)inviteCds[curId] + "秒后再试";
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("稍等", result);
            return;
        }
            NetManager.Send(new MsgInviteInRoom() { targetId = curId });
            // StartCoroutine runs InviteCount up to its first yield at once, so the cooldown is
            // already 5 when this method returns.
            StartCoroutine(InviteCount(curId));
    }

    /// <summary>
    /// 邀请列表冷却
    /// </summary>
    /// <returns></returns>
    public IEnumerator InviteCount(string id)
    {
        // Counts down by frame time. At 60 fps each step removes about 0.0167, so it reaches zero
        // after roughly 300 frames and is then set to exactly 0.
        inviteCds[id] = 5.0f;
        while (inviteCds[id] > 0.0f)
        {
            inviteCds[id] -= Time.deltaTime;
            yield return null;
        }
        inviteCds[id] = 0.0f;
    }

    public void OnClickSendBt()
    {
        // Empty input sends nothing. The field is cleared before sending, and the line appears
        // only when a MsgPrivateChat arrives back.
        if(input.text == "")
        {
            return;
        }
        var msg = new MsgPrivateChat();
        msg.targetId = curId;
        msg.message = input.text;
        input.text = "";
        NetManager.Send(msg);
    }

    /// <summary>
    /// 结束
    /// </summary>
    public void Destory()
    {
        // Removes the same three handlers that Inint added.
        NetManager.RemoveMsgListener("MsgGetFriendsInfo", OnMsgGetFriendsInfo);
        NetManager.RemoveMsgListener("MsgPrivateChat", OnMsgPrivateChat);
        NetManager.RemoveMsgListener("MsgGetNewFriendInfo", OnMsgGetNewFriendInfo);

    }
}
