/*
 * Lobby room-list panel. When shown, it finds its buttons, the search input, the list container
 * and a hidden room template in the skin, wires the click handlers, registers handlers for three
 * server messages and asks for the room list. Server replies drive the panel: the list reply
 * rebuilds every row from the template, and create or enter replies with result 0 open the room
 * panel and close this one. OnClose unregisters those three message handlers. Each row's join
 * button stores its room id as the GameObject name, and OnJoinClick parses that name back into an
 * int for the enter request.
 */
using UnityEngine;
using UnityEngine.UI;



    public class HallPanel : BasePanel
    {
        private Button creatBt;
        private Button relfBt;
        //查找
        private Button serchBt;
        //查找输入框
        private InputField roomInput;
        private Transform roomList;
        private GameObject roomObj;
        //关闭按钮
        private Button closeBt;

        public override void OnInit()
        {
            skinName = "Panel_HallPanel";
            layer = PanelManager.Layer.Panel;
        }

        public override void OnShow(params object[] pare)
        {
            //房间列表按钮
            Transform skinTrans = skin.transform;
            Transform ctrlTran = skinTrans.Find("CtrlPanel");
            creatBt = ctrlTran.Find("CreatBt").GetComponent<Button>();
            relfBt = ctrlTran.Find("ReflBt").GetComponent<Button>();
            serchBt = ctrlTran.Find("SerchBt").GetComponent<Button>();
            closeBt=ctrlTran.Find("CloseBt").GetComponent<Button>();
            // The input field is looked up under the search button's transform, so in the skin it
            // must be a child of SerchBt rather than of CtrlPanel.
            roomInput = serchBt.transform.Find("RoomInput").GetComponent<InputField>();
            //获取房间列表
            roomList = skinTrans.Find("ListPanel").
                            Find("Scroll View").
                            Find("Viewport").
                            Find("RoomList");
            // This child is only a template: it stays hidden, and GenerateRoom clones it once per
            // room.
            roomObj = skinTrans.Find("Room").gameObject;
            roomObj.SetActive(false);
            //绑定点击事件
            creatBt.onClick.AddListener(OnClickCreatBt);
            serchBt.onClick.AddListener(OnClickSerchBt);
            relfBt.onClick.AddListener(OnClickRelfBt);
            closeBt.onClick.AddListener(OnClickCloseBt);

            //监听消息
            NetManager.AddMsgListener("MsgGetRoomList", OnMsgGetRoomList);
            NetManager.AddMsgListener("MsgCreateRoom", OnMsgCreateRoom);
            NetManager.AddMsgListener("MsgEnterRoom", OnMsgEnterRoom);

            //发送列表请求协议
            NetManager.Send(new MsgGetRoomList());
        }

        private void OnMsgEnterRoom(MsgBase msgBase)
        {
            MsgEnterRoom msg = (MsgEnterRoom)msgBase;
            // A result of 0 means success; any other value shows a failure tip and keeps the hall
            // open.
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

        private void OnMsgCreateRoom(MsgBase msgBase)
        {
            MsgCreateRoom msg=(MsgCreateRoom)msgBase;
            if(msg.result == 0)
            {
                // On success, the tip and RoomPanel are opened before this panel closes itself.
                PanelManager.Open<TipPanel>("创建成功");
                PanelManager.Open<RoomPanel>();
                Close();
            }
            else
            {
                PanelManager.Open<TipPanel>("创建房间失败");
            }
        }

        private void OnMsgGetRoomList(MsgBase msgBase)
        {
            MsgGetRoomList msg = (MsgGetRoomList)msgBase;
            //清空房间列表
            for (int i = roomList.childCount-1; i >= 0; i--)
            {
                Destroy(roomList.GetChild(i).gameObject);
            }
            // A null array leaves the list empty, and an empty array also produces no rows.
            if(msg.rooms == null)
            {
                Debug.Log("rooms=null");
                return;
            }
            for (int i = 0; i < msg.rooms.Length; i++)
            {
                GenerateRoom(msg.rooms[i]);
            }
        }
        //关闭界面
        public override void OnClose()
        {
            // These calls must mirror the three registrations in OnShow. A handler left registered
            // would keep running after the panel closes.
            NetManager.RemoveMsgListener("MsgGetRoomList", OnMsgGetRoomList);
            NetManager.RemoveMsgListener("MsgCreateRoom", OnMsgCreateRoom);
            NetManager.RemoveMsgListener("MsgEnterRoom", OnMsgEnterRoom);
        }

        private void OnClickCloseBt()
        {
            soundPlayer.PlayAudio("Sound_Bt");
            Close();
            PanelManager.Open<MainPanel>();
        }
        private void OnClickCreatBt()
        {
            soundPlayer.PlayAudio("Sound_BtPage");
            NetManager.Send(new MsgCreateRoom());
        }
        private void OnClickRelfBt()
        {
            soundPlayer.PlayAudio("Sound_BtPage");
            NetManager.Send(new MsgGetRoomList());
        }
        private void OnClickSerchBt()
        {
            // This only plays a sound; the text in roomInput is never read.
            soundPlayer.PlayAudio("Sound_BtPage");
        }
        /// <summary>
        /// 实例化房间信息
        /// </summary>
        /// <param name="roomInfo"></param>
        public void GenerateRoom(RoomInfo roomInfo)
        {
            // SetParent keeps the world transform by default, so scale and local position are
            // reset after parenting to fit the list layout.
            GameObject obj = Instantiate(roomObj);
            //设置父物体
            obj.transform.SetParent(roomList);
            //激活游戏物体
            obj.SetActive(true);
            //设置缩放
            obj.transform.localScale = Vector3.one;
            //设置位置
            obj.transform.localPosition = Vector3.zero;

            Transform trans = obj.transform;
            Image headImg = trans.Find("HeadImage").GetComponent<Image>();
            Text owenerName= trans.Find("OwenerName").GetComponent<Text>();
            Text idText = trans.Find("IdText").GetComponent<Text>();
            Text countText = trans.Find("CountText").GetComponent<Text>();
            Text statusText = trans.Find("StatuText").GetComponent<Text>();
            Button joinBt =trans.Find("JoinBt").GetComponent<Button>();
            
            headImg.sprite = ResourceFactory<Sprite>.LoadResource(roomInfo.owenerImage);
            owenerName.text = roomInfo.owenerName;
            idText.text = roomInfo.id.ToString();
            countText.text = roomInfo.count.ToString();
            // A status of 0 shows 准备中; any other value shows 战斗中.
            if (roomInfo.status == 0)
            {
                statusText.text = "准备中";
            }
            else
            {
                statusText.text = "战斗中";
            }
            //按钮
            joinBt.name=idText.text;//房间id赋值给按钮
            joinBt.onClick.AddListener(()=> {
                OnJoinClick(joinBt.name);
            });
        }
        //加入按钮
        public void OnJoinClick(string idStr)
        {
            soundPlayer.PlayAudio("Sound_BtPage");
            MsgEnterRoom msg = new MsgEnterRoom();
            // int.Parse throws on any non-integer string. Here the string always comes from
            // id.ToString() in GenerateRoom.
            msg.id = int.Parse(idStr);
            NetManager.Send(msg);
        }

    }
