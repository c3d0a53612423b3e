/*
 * Message types exchanged during a battle: player transform and input state, firing and holding
 * fire, hits and damage, reload, squat, jump, aim, frame-sync commands, enemy death and position,
 * player death and revival, weapon switches, skill casts, and a ping/pong pair. Each constructor
 * writes the class name into the inherited protoName field. System is imported for the
 * Serializable attribute on SyncSkillDate, the only nested payload class here.
 */
using System;

//同步位置信息
public class MsgSyncPlayer : MsgBase
{
	public MsgSyncPlayer() { protoName = "MsgSyncPlayer"; }
    /// <summary>
    /// id defaults to an empty string here and in every later message with an id except
    /// MsgFireSkill, so it is not null unless overwritten.
    /// </summary>
    public string id="";
    public float x;
	public float y;
	public float z;
	public float ey;
	public float ex;
	public float ez;//欧拉角
	public float headtx;//头部供欧拉角

    public float movv;
    public float movh;
}



//开火
public class MsgFire : MsgBase
{
    public MsgFire() { protoName = "MsgFire"; }
    public string id="";
    public float x;
    public float y;
    public float z;
}

//停火
public class MsgHoldFire : MsgBase
{ 
    public MsgHoldFire() { protoName = "MsgHoldFire"; }
    public string id="";
}


//击中
public class MsgHit : MsgBase
{
    public MsgHit() { protoName = "MsgHit"; }
    public string id="";
    public int targetNumber;//被击中的对象的number
    public float hp;
    public float damage;
}



//换弹夹
public class MsgReload : MsgBase
{
    public MsgReload() { protoName = "MsgReload"; }
    public string id="";
}



//蹲下
public class MsgSquat : MsgBase
{
    public MsgSquat() { protoName = "MsgSquat"; }
    public string id="";
    public int value;
}


//跳跃
public class MsgJump : MsgBase
{
    public MsgJump() { protoName = "MsgJump"; }
    public string id="";
    public float h;
    public float v;
}



//瞄准
public class MsgAim : MsgBase
{ 
    public MsgAim() { protoName = "MsgAim"; }
    public string id="";
    public int value;
}

//帧同步
public class MsgFrameSync : MsgBase
{
    public MsgFrameSync() { protoName = "MsgFrameSync"; }
    public int cmd;
    public int frame;
}

//敌人死亡
public class MsgEnmyDie : MsgBase
{
    public MsgEnmyDie() { protoName = "MsgEnmyDie"; }
    public string id="";
    /// <summary>
    /// Enemies are addressed by an int index here and in MsgSyncEnmy, while players are addressed
    /// by string ids.
    /// </summary>
    public int index;
}


//同步敌人
public class MsgSyncEnmy : MsgBase
{
    public MsgSyncEnmy() { protoName = "MsgSyncEnmy"; }
    public int index;
    public float x;
    public float y;
    public float z;
}


//玩家受伤
public class MsgPlayerGetHit : MsgBase
{
    public MsgPlayerGetHit() { protoName = "MsgPlayerGetHit"; }
    public string id="";
    public float damage;
}


//更改武器
public class MsgChangeWepen : MsgBase
{
    public MsgChangeWepen() { protoName = "MsgChangeWepen"; }
    public string id="";
    public string curWepenName="";
    public string toWepenName="";
}


//玩家死亡
public class MsgPlayerDie : MsgBase
{
    public MsgPlayerDie() { protoName = "MsgPlayerDie"; }
    public string id="";
}



//玩家复活
public class MsgPlayerRelife : MsgBase
{
    public MsgPlayerRelife() { protoName = "MsgPlayerRelife"; }
    public string id="";
    public float hp;
}

[Serializable]
public class SyncSkillDate
{
    public float tarx;
    public float tary;
    public float tarz;
    public int index;
}




//发射技能
public class MsgFireSkill : MsgBase
{
    public MsgFireSkill() { protoName = "MsgFireSkill"; }
    /// <summary>
    /// Neither skillDate nor id has an initializer, so both are null until set, unlike the
    /// empty-string ids in the other messages.
    /// </summary>
    public SyncSkillDate skillDate;
    public string id;
}

//换弹夹
public class MsgReAmoon : MsgBase
{
    public MsgReAmoon() { protoName = "MsgReAmoon"; }
    public string id="";
    public int number;

}


//心跳信息
public class MsgPing : MsgBase
{
    /// <summary>
    /// Ping and Pong carry no fields of their own; only the protoName set in each constructor tells
    /// them apart.
    /// </summary>
    public MsgPing() { protoName = "MsgPing"; }
}

public class MsgPong : MsgBase
{
    public MsgPong() { protoName = "MsgPong"; }
}
