using UnityEngine;
/// <summary>
/// Animator parameter names shared by players and monsters. Each string must match a parameter in
/// the Animator controller exactly, case included, or the Set calls do nothing. Values such as
/// "Relode" and "Idel" must stay exactly as written.
/// </summary>
public class AnmationPram 
{
    /// <summary>
    /// 横行移动的参数
    /// </summary>
    public const string hr="Hr";
    /// <summary>
    /// 前后移动的参数
    /// </summary>
    public const string ve="Ve";
    /// <summary>
    /// 奔跑的参数
    /// </summary>
    public const string run="Run";
    /// <summary>
    /// 蹲下的参数
    /// </summary>
    public const string squat="Squat";
    /// <summary>
    /// 看前后的参数
    /// </summary>
    public const string lookVe="LookVe";
    /// <summary>
    /// 开火的参数
    /// </summary>
    public const string fire="Fire";
    /// <summary>
    /// 停止开火的参数
    /// </summary>
    public const string unFire="UnFire";
    /// <summary>
    /// 瞄准的参数
    /// </summary>
    public const string aim="Aim";
    /// <summary>
    /// 换弹的参数
    /// </summary>
    public const string relode="Relode";
    /// <summary>
    /// 攻击
    /// </summary>
    public const string attack="Attack";
    /// <summary>
    /// 站立
    /// </summary>
    public const string idel="Idel";
    /// <summary>
    /// 死亡
    /// </summary>
    public const string die="Die";
    /// <summary>
    /// 受到攻击
    /// </summary>
    public const string getHit="GetHit";
    /// <summary>
    /// 跳跃速度
    /// </summary>
    public const string hpJumpSpeed="HpJumpSpeed";
    /// <summary>
    /// 开始跳
    /// </summary>
    public const string jumpStart="JumpStart";
    /// <summary>
    /// 从上往下掉
    /// </summary>
    public const string outLand="OutLand";
    /// <summary>
    /// 目标落地了
    /// </summary>
    public const string onLand="OnLand";
    ///<summary>
    ///怪物刚出生的时候
    /// </summary>
    public const string start="Start";

}
