/*
 * Heal skill: restores 30 HP to the caster at once and returns to the pool after 2 seconds.
 */
using UnityEngine;

public class SkillAddHp : BaseSkill
{
    public override void Init(SkillDate date)
    {
        base.Init(date);
        belongTo.AddHp(30);
        GameObjectPool.instance.CollectObject(gameObject, 2f);
    }
}
