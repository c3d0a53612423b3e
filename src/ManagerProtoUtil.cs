/*
 * Message types for account and profile work: fetching and saving player data and text, renaming,
 * changing the head image, the shop catalogue, buying and listing owned goods, adding coins,
 * friend lists and requests, identity checks, register, login, kick and reconnect. Each
 * constructor sets the inherited protoName to the class name. System.Collections.Generic is
 * imported only for the List<string> in MsgGetMyGoods.
 */
using System;
using System.Collections.Generic;


//获取玩家具体数据
public class MsgGetDate : MsgBase
{
    public MsgGetDate() { protoName = "MsgGetDate"; }
    public int coin;
    public string text="";
}




//客户端 更改买的东西
public class MsgSaveDate : MsgBase
{
    public MsgSaveDate() { protoName = "MsgSaveDate"; }
    public int coin;
    public string text = "";
    public int result;
}


//更改名字
public class MsgChangeName : MsgBase
{
    public MsgChangeName() { protoName = "MsgChangeName";}
    public string name = "";
    public int result;
}



//更改头像
public class MsgChangeHdImage : MsgBase
{
    public MsgChangeHdImage() { protoName = "MsgChangeHdImage";}
    public string imageName="";
    public int result;
}



[Serializable]
public class GoodsInfo {
    public string goodName="";
    public int price;
}


//获取商城数据
public class MsgGetShopDate : MsgBase
{
    public MsgGetShopDate() { protoName = "MsgGetShopDate";}
	public bool  isManager;
    /// <summary>
    /// The goods array has no initializer and is null until the sender fills it; the same holds for
    /// myGoods, infos and info below.
    /// </summary>
    public GoodsInfo[] gooldsInfos;

}


//购买物品
public class MsgBuyGoods : MsgBase
{
    public MsgBuyGoods() { protoName = "MsgBuyGoods";}
    public string goodsName="";
    public int result;
}




//获取我购买的物品
public class MsgGetMyGoods : MsgBase
{
    public MsgGetMyGoods() { protoName = "MsgGetMyGoods";}
    public List<string> myGoods;
}



//给自己加钱
public class MsgAddCoin : MsgBase
{
    public MsgAddCoin() { protoName = "MsgAddCoin"; }
    public int number;
}

[Serializable]
public class FriendInfo
{
    public string headImage;
    public string name;
    public string id;
}


//获取好友列表(服务器主动发送)
public class MsgGetFriendsInfo : MsgBase
{
    public MsgGetFriendsInfo() { protoName = "MsgGetFriendsInfo"; }
    public FriendInfo[] infos;
}



//获取某个人信息(服务器主动发送)
public class MsgGetNewFriendInfo : MsgBase {
    public MsgGetNewFriendInfo() { protoName = "MsgGetNewFriendInfo"; }

    public FriendInfo info;
}


//添加好友
public class MsgAddFriend : MsgBase
{
    public MsgAddFriend() { protoName = "MsgAddFriend"; }

	public string targetId="";
	public string Id="";
	public string name="";

}

//添加好友 反馈消息
public class MsgAddFriendResult : MsgBase
{
    public MsgAddFriendResult() { protoName = "MsgAddFriendResult"; }
    public int result;
    /// <summary>
    /// The field is named targerId here but targetId in MsgAddFriend; code moving values between
    /// the two messages has to use each name as written.
    /// </summary>
    public string targerId="";
    public string Id="";
    public string name="";
    public string targetName="";
}
//用户实名认证信息
public class MsgIdentifi : MsgBase
{
    public MsgIdentifi() { protoName = "MsgIdentifi"; }
    public string id="";
    /// <summary>
    /// playerid has no initializer, so it is null by default while id starts empty.
    /// </summary>
    public string playerid;
    /// <summary>
    /// value, result in MsgCheckIdentfi and tourest in MsgLogin default to 1 rather than 0 until a
    /// sender overwrites them.
    /// </summary>
    public int value=1;

}
//保存用户区块链一次
public class MsgSaveIdentfi : MsgBase
{
    public MsgSaveIdentfi() { protoName = "MsgSaveIdentfi"; }
    public string idcard;
    public SequrtCod sequrtCod;
}
//发送身份信息进行校验
public class MsgCheckIdentfi :MsgBase
{
    public MsgCheckIdentfi() { protoName = "MsgCheckIdentfi"; }
    public string playerId;
    public string idcard;
    public string name;
    public int result=1;
}
//用户锁定保存次数
public class MsgLockTourCount : MsgBase
{
    public MsgLockTourCount() { protoName = "MsgLockTourCount"; }
    public string id;
}
//注册
public class MsgRegister : MsgBase
{
    public MsgRegister() { protoName = "MsgRegister";}
	public string id="";
	public string pw="";
    public int result;
    /// <summary>
    /// reasion has no initializer, so it is null unless filled, unlike id and pw.
    /// </summary>
    public string reasion;
}



//登陆
public class MsgLogin : MsgBase
{
    public MsgLogin() { protoName = "MsgLogin";}
	public string id="";
	public string pw="";
    public int result;
    public string reasion;
    public int tourest=1;
    public string name = "";
    public string headImage = "";
}



//踢掉玩家
public class MsgKick : MsgBase
{
    public MsgKick() { protoName = "MsgKick"; }
    public int reason;
}



//断线重连
public class MsgReConnect : MsgBase
{
    public MsgReConnect() { protoName = "MsgReConnect";}
	/// <summary>
	/// Neither field has an initializer, so id is null and result is 0 until assigned.
	/// </summary>
	public string id;
	public int result;
}



//获取玩家文本数据
public class MsgGetText : MsgBase
{
    public MsgGetText() { protoName = "MsgGetText";}
	public string text="";
}


//保存所有文本数据
public class MsgSaveText : MsgBase
{
    public MsgSaveText() { protoName = "MsgSaveText"; }
    public string text = "";
    public int result;

}
