/*
 * Moves a pooled bullet by ray checks instead of physics. CreatBullet fills its fields and calls
 * RayCheck, which records the start point, aims at the target and casts a short ray for hits right
 * in front. Each frame afterwards it casts ahead, calls HitTarget when a hit is within ten frames
 * of travel, and moves forward by speed times deltaTime. It returns itself to the pool once past
 * maxDistance. HitTarget picks an impact effect by tag and, for enemies, sends a MsgHit whose
 * damage depends on the collider hit.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{ 
    private Vector3 startPos, distnation;
    public float speed;
    public BaseCharacter belongTo;
    public float maxDistance;
    public int damage;

    private void Update()
    {
        RayCheckUpdate();
    }
    //子弹射线检测
    public void RayCheck(Vector3 dis)
    {
        startPos = transform.position;
        distnation = dis;
        transform.LookAt(distnation);
        Ray ray = new Ray(transform.position, transform.forward);
        // The check length is ten frames of travel, e.g. speed 200 with deltaTime 0.02 gives 40
        // units.
        RaycastHit hit;float buletCheckCountent = Time.deltaTime * 10 * speed;
        //射线检测
        if (Physics.Raycast(ray, out hit, buletCheckCountent, LayerMask.GetMask("bulletTarg")))
        {
            transform.position = hit.point;
            HitTarget(hit);
        }
    }

    void RayCheckUpdate()
    {
        // The distance to the target point is used as the ray length, so anything beyond the
        // target is not tested.
        float distnow = Vector3.Distance(transform.position, distnation);
        //超出射击范围
        if (Vector3.Distance(transform.position, startPos) >= maxDistance)
        {
            //回收子弹
            Debug.Log("out rang");
            MonoSingleton<GameObjectPool>.instance.CollectObject(gameObject);
            return;
        }

        Ray ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distnow, LayerMask.GetMask("bulletTarg")))
        {
            // Hits farther than ten frames of travel are ignored for now and tested again on later
            // frames as the bullet gets closer.
            if (Vector3.Distance(transform.position, hit.point) < (Time.deltaTime * 10 * speed))
            {
                HitTarget(hit);
            }
        }
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    //检测到HitTarget
    public void HitTarget(RaycastHit hit)
    {
        // The tag tests use hit.transform, which Unity sets to the Rigidbody's transform when
        // there is one, while the part switch below reads hit.collider.tag.
        if (hit.transform.tag == "Buding")//打中建筑物时
        {
            GenerateBulletFx("Bullet_Concrete",hit,true);//生成混凝土弹痕
        }
        else if (hit.transform.tag == "Metal")//打中金属物时
        {
            GenerateBulletFx("Bullet_Metal",hit, true);//生成金属弹痕
        }
        else if (hit.transform.tag == "Enemy")//打中敌人时
        {
            //获取命中目标的数据
            BaseMonster enemy = hit.transform.GetComponentInParent<BaseMonster>();
            GenerateBulletFx(enemy.getHitFixName, hit, false);//生成血痕特效
            //仅当本机玩家射击时计算伤害，其他客户端玩家射出的子弹没有伤害
            if (GameMain.Instance.id == belongTo.id&&enemy.curState != State.die) 
            {
                Debug.Log(enemy.name + "  is damage = " + damage);
                //发送击中信息
                MsgHit msg = new MsgHit();
                msg.hp = enemy.curHp;
                msg.id = belongTo.id;
                msg.targetNumber = enemy.index;
                // With damage 30, a Head hit sends 48, body 30, shoulder 24, elbow 21, leg 27 and
                // foot 15; any other collider tag sends nothing.
                switch (hit.collider.tag)//如果命中敌人头部计算伤害*1.6
                {
                    case "Head":
                        msg.damage = damage * 1.6f;
                        NetManager.Send(msg);
                        break;
                    case "body"://计算身体部位伤害
                        msg.damage = damage;
                        NetManager.Send(msg);
                        break;
                    case "shoulder"://肩部伤害*0.8
                        msg.damage = damage * 0.8f;
                        NetManager.Send(msg);
                        break;
                    case "elbow"://肘部伤害*0.7
                        msg.damage = damage * 0.7f;
                        NetManager.Send(msg);
                        break;
                    case "leg"://腿部伤害*0.9
                        msg.damage = damage * 0.9f;
                        NetManager.Send(msg);
                        break;
                    case "foot":
                        msg.damage = damage * 0.5f;
                        NetManager.Send(msg);
                        break;
                    default:
                        break;
                }
            }
            else 
            {
                Debug.Log("enmy is die bullet hit fail");
            }
        }
    }

    //生成弹痕特效
    public void GenerateBulletFx(string fxName, RaycastHit hit, bool SetParent)
    {
        GameObject fxObj = ResourceFactory<GameObject>.LoadResource(fxName);
        //创建弹痕特效，位置是击中位置偏离平面一点点
        GameObject fx = MonoSingleton<GameObjectPool>.instance.CreatObject(fxName, fxObj, hit.point + hit.normal * 0.01f, Quaternion.LookRotation(hit.normal));
        // Building and metal marks are parented so they follow the hit object; enemy blood is not
        // parented.
        if (SetParent)
        {
            //当命中对象是可移动建筑时弹痕绑定击中对象
            fx.transform.SetParent(hit.transform);
        }
        //回收通用弹痕特效已经子弹
        MonoSingleton<GameObjectPool>.instance.CollectObject(fx,2);
        // The bullet is pooled here, so spawning any impact effect, blood included, ends its
        // flight.
        MonoSingleton<GameObjectPool>.instance.CollectObject(gameObject);
        
    }

}
