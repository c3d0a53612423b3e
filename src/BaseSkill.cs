/*
 * Base skill component; Init copies the caster and aim point from a SkillDate so subclasses can
 * use them.
 */
using UnityEngine;

public class BaseSkill:MonoBehaviour
{
    public BaseCharacter belongTo;
    public Vector3 target;
    public virtual void Init(SkillDate date)
    {
        belongTo = date.belongTo;
        target = date.target;
    }
}
