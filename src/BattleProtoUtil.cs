/*
 * Message types for the battle lifecycle: entering a battle with its player list, counting who has
 * finished entering, the outcome, leaving (with a new owner id), enemy waves and removal, target
 * setting, ground weapons, wave timing and map completion. Each message constructor stores its own
 * class name in the inherited protoName field. The Serializable helper classes travel inside
 * messages, BattlePlayerInfo, EnmysInfo and WepenInfo as arrays.
 */
using System;

[Serializable]
public class BattlePlayerInfo
{
    /// <summary>
    /// The string fields start as empty strings, so an unfilled record never holds null text.
    /// </summary>
    public string id="";
    public string name = "";
    public float speed;
    public int index;
    public string characterName = "";
    public float hp;
    public float x;
    public float y;
    public float z;
    public float ex;
    public float ey;
    public float ez;
}



//进入战斗 (加载地图 创建玩家 开始战斗)
public class MsgEnterBattle : MsgBase
{
    public MsgEnterBattle() { protoName = "MsgEnterBattle";}
    /// <summary>
    /// Defaults to 1 when the sender does not set another map.
    /// </summary>
    public  int mapId = 1;
    /// <summary>
    /// No initializer, so the array stays null until the sender assigns one; the same holds for
    /// enmysIfs and wepenInfos below.
    /// </summary>
    public BattlePlayerInfo[] players;
    public string owenerId;
}


//某人已经成功进入战斗
public class MsgEnterBattleSucc : MsgBase
{
    public MsgEnterBattleSucc() { protoName = "MsgEnterBattleSucc";}
    public int succNumber;
    public int maxNumber;
    public string id;
}


//战斗结果
public class MsgBattleResult : MsgBase
{
    public MsgBattleResult() { protoName = "MsgBattleResult";}
	public int result;//-1失败 1胜利  0未知
	
}


//离开战斗
public class MsgLeaveBattle : MsgBase
{
    public MsgLeaveBattle() { protoName = "MsgLeaveBattle";}
    public string id="";
    public string newOwnerId = "";
}


[Serializable]
public class EnmysInfo {
    public int type;
    public int position;
    public int index;
}


//生成敌人
public class MsgGenerateEnmys : MsgBase
{
    public MsgGenerateEnmys() { protoName = "MsgGenerateEnmys"; }
    public int weave;

    public EnmysInfo[] enmysIfs;
}

//移除敌人
public class MsgRemoveEnmy : MsgBase
{
    public MsgRemoveEnmy() { protoName = "MsgRemoveEnmy"; }
    public int index;
}


//设置其他玩家目标
public class MsgSetTarget : MsgBase
{
    public MsgSetTarget() { protoName = "MsgSetTarget"; }
    public int index;
    public string id;
}


[Serializable]
public class WepenInfo {
    public int pos;
    public string wepenTypeName="";
    public string wepenObjName="";
}


//生成地上武器
public class MsgGenerateWepen : MsgBase
{
    public MsgGenerateWepen() { protoName = "MsgGenerateWepen"; }

    public WepenInfo[] wepenInfos;
}


//要求下一波时间
public class MsgRequlTime : MsgBase
{
    public MsgRequlTime() { protoName = "MsgRequlTime"; }
    public int wave;
    public float time;
}


//通过地图
public class MsgPassMap : MsgBase
{
    public MsgPassMap() { protoName = "MsgPassMap"; }
    public int mapId;
}
