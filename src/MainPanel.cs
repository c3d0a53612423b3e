/*
 * Runs the main menu screen: it shows the player's name, avatar and coins, opens other panels from
 * its buttons, and hosts a friends list. OnShow finds the controls, attaches a FriendsPanel
 * component to the friends sub-panel, registers button handlers and five network listeners, then
 * fills in the header from GameMain. The reply handlers for coin data and owned goods update
 * GameMain, and the coin reply also updates the label. Room replies switch to RoomPanel on a zero
 * result. SetName and SetImage are public so InfoPanel can refresh the header after a change, and
 * OnClose tears down the FriendsPanel and removes the listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : BasePanel
{

    //********************各个界面控件
    private Text nameText;
    private Button headBnt;
    private Text goldText;
    private Button setBnt;
    private Button shopBnt;
    private Button hallBnt;
    private Button friendBt;
    private Transform friendPanel;
    private Button hideFriendBt;


    public override void OnInit()
    {
        skinName = "Panel_Main";
        layer = PanelManager.Layer.Panel;
    }

    public override void OnShow(params object[] pare)
    {
        Transform skintf = skin.transform;
        nameText = skintf.Find("Leftup").Find("NameImage").Find("NameText").GetComponent<Text>();
        headBnt = skintf.Find("Leftup").Find("HeadImage").Find("HeadBt").GetComponent<Button>();
        goldText = skintf.Find("Rightup").Find("Button").Find("GodText").GetComponent<Text>();
        setBnt = skintf.Find("Rightup").Find("SetBt").GetComponent<Button>();
        shopBnt = skintf.Find("ShopBt").GetComponent<Button>();
        hallBnt = skintf.Find("HallButton").GetComponent<Button>();
        friendBt = skintf.Find("ShowFriendBt").GetComponent<Button>();
        friendPanel = skintf.Find("Panel_Friend");
        hideFriendBt = friendPanel.Find("Image/CloseBt").GetComponent<Button>();
        // A FriendsPanel component is added in code on every OnShow, then hidden, initialised and
        // given RemoveFunction("invate").
        FriendsPanel fdPanel = friendPanel.gameObject.AddComponent<FriendsPanel>();
        friendPanel.gameObject.SetActive(false);
        fdPanel.Inint();
        fdPanel.RemoveFunction("invate");
        //***********************************监听
        headBnt.onClick.AddListener(OnClickHeadBt);
        setBnt.onClick.AddListener(OnClickSetBt);
        shopBnt.onClick.AddListener(OnClickShopBt);
        hallBnt.onClick.AddListener(OnClickHallBt);
        //好友
        friendBt.onClick.AddListener(OnClickFriendBt);
        hideFriendBt.onClick.AddListener(OnClickHidBt);
        //***************************************消息监听
        NetManager.AddMsgListener("MsgGetDate", OnMsgGetDate);
        NetManager.AddMsgListener("MsgGetMyGoods", OnMsgGetMyGoods);
        NetManager.AddMsgListener("MsgReRoom", OnMsgReRoom);
        NetManager.AddMsgListener("MsgPrivateChat", OnMsgGetChat);
        NetManager.AddMsgListener("MsgEnterRoom", OnMsgEnterRoom);
        //***************************************画面初始化
        SetName(GameMain.Instance.playerName);
        SetImage(ResourceFactory<Sprite>.LoadResource(GameMain.Instance.playerImage));
        goldText.text = GameMain.Instance.coin.ToString();
    }

    //进入房间返回时
    private void OnMsgEnterRoom(MsgBase msgBase)
    {
        MsgEnterRoom msg = (MsgEnterRoom)msgBase;
        // Zero means the room was entered; the room panel opens before this panel closes.
        if (msg.result == 0)
        {
            PanelManager.Open<RoomPanel>();
            Close();
        }
        else
        {
            PanelManager.Open<TipPanel>("进入房间失败");
        }
    }

    //监听聊天信息
    private void OnMsgGetChat(MsgBase msgBase)
    {
        // The friend button's first child acts as an unread marker, lit only while the button is
        // visible, that is while the friends list is hidden.
        if (friendBt.gameObject.activeSelf)
        {
            friendBt.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    //监听隐藏好友栏目
    private void OnClickHidBt()
    {
        friendBt.gameObject.SetActive(true);
        friendPanel.gameObject.SetActive(false);
    }
    #region 按钮点击事件
    /// <summary>
    /// 点击展现好友栏目
    /// </summary>
    private void OnClickFriendBt()
    {
        // Opening the list clears the marker and hides the button, which OnClickHidBt shows again.
        friendBt.transform.GetChild(0).gameObject.SetActive(false);
        friendBt.gameObject.SetActive(false);
        friendPanel.gameObject.SetActive(true);
    }
    #endregion
    //监听返回房间
    private void OnMsgReRoom(MsgBase msgBase)
    {
        MsgReRoom msg = (MsgReRoom)msgBase;
        // Uses the same zero-means-success rule as OnMsgEnterRoom, but here this panel closes
        // before the room panel opens.
        if(msg.result == 0)
        {
            Close();
            PanelManager.Open<RoomPanel>();
        }
        else
        {
            PanelManager.Open<TipPanel>("返回房间失败 房间可能已经解散");
        }
    }
    #region 事件监听
    //得到物品信息
    private void OnMsgGetMyGoods(MsgBase msgBase)
    {
        MsgGetMyGoods msg = (MsgGetMyGoods)msgBase;
        List<string> myGoods = msg.myGoods;
        for(int i = 0; i < msg.myGoods.Count; i++)
        {
            // Goods already recorded are skipped, so a repeated message or a duplicate in the list
            // adds each key only once.
            if (!GameMain.Instance.owenedCharacter.ContainsKey(myGoods[i]))
            {
                GameMain.Instance.owenedCharacter.Add(myGoods[i], true);
            }
        }
    }

    private void OnMsgGetDate(MsgBase msgBase)
    {
        MsgGetDate msg = (MsgGetDate)msgBase;
        goldText.text = msg.coin.ToString();
        // The coin count is kept in GameMain so OnShow can fill the label again the next time.
        GameMain.Instance.coin = msg.coin;
    }
    #endregion
    //指路panel销毁时
    public override void OnClose()
    {
        // The FriendsPanel added in OnShow is torn down through its Destory method before the
        // listeners are removed.
        friendPanel.GetComponent<FriendsPanel>().Destory();
        NetManager.RemoveMsgListener("MsgGetDate", OnMsgGetDate);
        NetManager.RemoveMsgListener("MsgGetMyGoods", OnMsgGetMyGoods);
        NetManager.RemoveMsgListener("MsgReRoom", OnMsgReRoom);
        NetManager.RemoveMsgListener("MsgPrivateChat", OnMsgGetChat);
        NetManager.RemoveMsgListener("MsgEnterRoom", OnMsgEnterRoom);
    }

    #region 按钮点击事件
    private void OnClickHeadBt()
    {
        PanelManager.Open<InfoPanel>();
    }

    private void OnClickSetBt()
    {
        soundPlayer.PlayAudio("Sound_Set");
        PanelManager.Open<OptionPanel>();
    }
    private void OnClickShopBt()
    {
        soundPlayer.PlayAudio("Sound_Coin");
        PanelManager.Open<ShopPanel>();
    }
    private void OnClickHallBt()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // The hall replaces this panel instead of opening on top of it.
        Close();
        PanelManager.Open<HallPanel>();
    }
    #endregion
    /// <summary>
    /// Called from OnShow and by InfoPanel after a successful rename.
    /// </summary>
    public void SetName(string name)
    {
        nameText.text = name;
    }

    public void SetImage(Sprite sprite)
    {
        headBnt.GetComponent<Image>().sprite = sprite;
    }
}
