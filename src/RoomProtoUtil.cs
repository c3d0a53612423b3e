/*
 * Message types for the room lobby: listing, creating, entering, re-entering and leaving rooms,
 * fetching room info with its players, readiness and character changes, map changes, starting a
 * battle, room and private chat, and friend invitations with their replies. Each constructor
 * writes the class name into the inherited protoName field, and the Serializable classes RoomInfo,
 * PlayerInfo and ReadyInfo travel inside messages.
 */
using System;

[Serializable]
public class RoomInfo
{
    public int id;
    public int count;
    public int status;
    public string owenerName="";
    public string owenerImage="";

}



//获取房间列表
public class MsgGetRoomList : MsgBase
{
    public MsgGetRoomList() { protoName = "MsgGetRoomList";}
    /// <summary>
    /// rooms has no initializer and is null until assigned; players and readyInfo below behave the
    /// same way.
    /// </summary>
    public RoomInfo[] rooms;
}



//创建房间
public class MsgCreateRoom : MsgBase
{
    public MsgCreateRoom() { protoName = "MsgCreateRoom"; }
    public int result;
}




//进入房间
public class MsgEnterRoom : MsgBase
{
    public MsgEnterRoom() { protoName = "MsgEnterRoom";}
    public int id;
    public int result;
}


[Serializable]
public class PlayerInfo 
{
    public int index;
    public int isOwner;
    public int ready;
    public string playerName="";
    public string playerImage = "";
    /// <summary>
    /// Unlike the other string fields, id starts with a non-empty literal, so an unfilled
    /// PlayerInfo does not have an empty id.
    /// </summary>
    public string id = "elrivex";
    public string characterName="";
}




//获取房间信息
public class MsgGetRoomInfo : MsgBase
{
    public MsgGetRoomInfo() { protoName = "MsgGetRoomInfo"; }
    public int map;
	public PlayerInfo[] players;
}




//离开房间
public class MsgLeaveRoom : MsgBase
{
    public MsgLeaveRoom() { protoName = "MsgLeaveRoom";}
	public int result;
}




//开始战斗(房主发送)
public class MsgStartBattle : MsgBase
{
    public MsgStartBattle() { protoName = "MsgStartBattle";}
    public int result;
    /// <summary>
    /// The map number is called map here and in MsgGetRoomInfo and MsgGetMyCurMap, but mapId in
    /// MsgChangeMap.
    /// </summary>
    public int map;
}


[Serializable]
public class ReadyInfo
{
    public string id="";
    public int index;
    public int ready;
}


//改变准备
public class MsgChangeReady :MsgBase
{
    public MsgChangeReady() { protoName = "MsgChangeReady";}
    public ReadyInfo[] readyInfo;
}


//改变人物
public class MsgChangeCharacter : MsgBase
{
    public MsgChangeCharacter() { protoName = "MsgChangeCharacter"; }
    public string name="";
}



//重新进入房间
public class MsgReRoom : MsgBase
{
    public MsgReRoom() { protoName = "MsgReRoom"; }
    public int roomId;
    /// <summary>
    /// id has no initializer, so it is null until set, unlike the empty-string ids in the chat and
    /// invite messages.
    /// </summary>
    public string id;
    public int result;
}



//修改地图编号
public class MsgChangeMap : MsgBase
{
    public MsgChangeMap() { protoName = "MsgChangeMap"; }
    public int mapId;
}

//获取我当前所在的地图copy 
public class MsgGetMyCurMap : MsgBase
{
    public MsgGetMyCurMap() { protoName = "MsgGetMyCurMap"; }
    public int map;
}


//房间内聊天
public class MsgTalkMassage : MsgBase
{
    public MsgTalkMassage() { protoName = "MsgTalkMassage"; }
    /// <summary>
    /// 聊天内容
    /// </summary>
    public string massage="";
    /// <summary>
    /// 聊天id
    /// </summary>
    public string id="";
}


//私聊
public class MsgPrivateChat :MsgBase
{
    public MsgPrivateChat() { protoName = "MsgPrivateChat";}
    public int result;
    /// <summary>
	/// 私聊内容
	/// </summary>
	public string message="";
	/// <summary>
	/// 要私聊的对象id
	/// </summary>
	public string targetId="";

    //用以接受私聊
    public string Id="";
    public string name="";
}


//邀请好友
public class MsgInviteInRoom : MsgBase
{
    public MsgInviteInRoom() { protoName = "MsgInviteInRoom"; }
    public int roomid;

	public string targetId="";

	public string id="";
	public string name="";
}

//回应
public class MsgInviteInRoomValue : MsgBase
{
    public MsgInviteInRoomValue() { protoName = "MsgInviteInRoomValue"; }
    /// <summary>
    /// The reply field is named valeu and the text field resion; senders and receivers must use
    /// these names as written.
    /// </summary>
    public int valeu;
	public string targetId="";
    public string resion="";

	public string id="";
	public string name="";
}
