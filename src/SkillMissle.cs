/*
 * Missile strike skill. Init attaches a pooled missile model, places the object 150 units above
 * the target facing it and starts MoveToTarget. MoveToTarget flies it down, plays the explosion,
 * damages nearby enemies and returns everything to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillMissle : BaseSkill
{
    private SoundPlayer soundPlayer;
    GameObject exposeFxPr;
    public override void Init(SkillDate date)
    {
        base.Init(date);
        GameObject missleRes = ResourceFactory<GameObject>.LoadResource("Wepen_Missle");
        GameObject missle = GameObjectPool.instance.CreatObject("Wepen_Missle", missleRes, new Vector3(0,0,300),Quaternion.identity);
        missle.transform.SetParent(transform);
        missle.transform.localEulerAngles=Vector3.zero;
        missle.transform.localPosition=Vector3.zero;
        transform.GetChild(0).gameObject.SetActive(true);
        exposeFxPr= ResourceFactory<GameObject>.LoadResource("Fx_Expose");
        // LookAt from straight above points forward downward, so Translate along forward below is
        // a vertical drop.
        transform.position = target+Vector3.up*150;
        transform.LookAt(target);
        soundPlayer = gameObject.GetComponent<SoundPlayer>();
        if (soundPlayer==null)
        {
            soundPlayer = gameObject.AddComponent<SoundPlayer>();
        }
        soundPlayer.Init();
        StartCoroutine(MoveToTarget());
    }

    public IEnumerator MoveToTarget()
    {
        soundPlayer.PlayAudio("Sound_Missile");
        Vector3 ditannation;
        RaycastHit hit;
        // Stops at the first surface below within 400 units, or otherwise at target.
        if (Physics.Raycast(transform.position,transform.forward,out hit,400))
        {
            ditannation = hit.point;
        }
        else
        {
            ditannation = target;
        }
        // At 50 units per second the 150-unit drop takes about 3 seconds; the y > 0 check also
        // ends the flight.
        while (transform.position.y > ditannation.y&&transform.position.y>0)
        {
            transform.Translate(Vector3.forward * 50 * Time.deltaTime);
            yield return null;
        }
        soundPlayer.PlayAudio("Sound_Explose");
        GameObject  fx = GameObjectPool.instance.CreatObject("exposefx",exposeFxPr,transform.position,Quaternion.Euler(-90,0,0));
        GameObjectPool.instance.CollectObject(fx,4);
        GameObjectPool.instance.CollectObject(transform.GetChild(0).gameObject);
        SerchTarget();
        GameObjectPool.instance.CollectObject(gameObject,2);
    }

    //查找目标并造成伤害

    public void SerchTarget()
    {
        // Radius 12 matches the explosion force radius in HitTarget.
        Collider[] cols=Physics.OverlapSphere(transform.position, 12);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].tag== Tag.enemy)
            {
                BaseMonster enmy = cols[i].transform.GetComponent<BaseMonster>();
                if (enmy==null)
                {
                    continue;
                }
                HitTarget(enmy);
            }
           
        }
    }

    private void HitTarget(BaseMonster enmy)
    {
        Rigidbody rig = enmy.transform.GetComponent<Rigidbody>();
        // Knockback applies to every enemy hit, while the damage message below is sent only by the
        // caster's own client and only for monsters not already dead.
        rig.AddExplosionForce(550f, transform.position, 12, 3.0f);
        if (GameMain.Instance.id != belongTo.id || enmy.curState == State.die)
        {
            return;
        }
        NetManager.Send(new MsgHit() { damage = 80f, hp = enmy.curHp, targetNumber = enmy.index });

    }
}
