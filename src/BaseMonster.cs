using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[Norsaza.StyledGUI.StyledMonoHideScriptField]
public class StyledMonoBehaviour : MonoBehaviour
{

	#if UNITY_EDITOR

	#pragma warning disable 0109
	new private Transform transform => base.transform;
	new private GameObject gameObject => base.gameObject;
	new private string name { get => base.name; set => base.name = value; }
	new private HideFlags hideFlags { get => base.hideFlags; set => base.hideFlags = value; }
	#pragma warning restore 0109

	#endif

}
public class BaseMonster : MonoBehaviour
{

    public int type;
    public string monsterName;
    public float maxHp;
    public float curHp;
    public float damage;
    protected Quaternion direction;
    public int index;
    public Transform target;
    public float speed;
    public float curSpeed;
    public float rotateSpeed;
    public float attackCd;
    public float curAtkCd;
    public bool IsDead;
    public float atkRange;
    public float mainDitance;
    MonsterAnImCtr imCtr;
    public State curState;
    State lastState;
    Animator animator;
    public string getHitFixName;
    public int syncTimes;
    SoundPlayer soundPlayer;
    public string atkSound;
    protected void Start()
    {

        soundPlayer = gameObject.AddComponent<SoundPlayer>();
        soundPlayer.Init();
        soundPlayer.SetDistance(0, 10);
        var audioSource = GetComponent<AudioSource>();
        audioSource.spatialBlend = 1;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        curState = State.idel;
        curHp = maxHp;
        curSpeed = speed;
        syncTimes = 0;
        animator = GetComponent<Animator>();
        imCtr = GetComponent<MonsterAnImCtr>();
        if (imCtr == null)
        {
            imCtr = this.gameObject.AddComponent<MonsterAnImCtr>();
        }
        AddAnmationEvent();
        SyncSetTarget();
    }
    public void Update()
    {
        StateUpdate();
        if (curState == State.die)
        {
            return;
        }
        if (target == null || target.GetComponent<BaseCharacter>().isDide)
        {
            curState = State.idel;
            return;
        }
        MoveUpdate();
        RotateUpdate();
        CheckAtk();
        CheckAttackOver();
    }

    public void EnmySync()
    {
        if (GameMain.Instance.id != BattleManager.owenerId)
        {
            return;
        }
        NetManager.Send(new MsgSyncEnmy
        {
            x = transform.position.x,
            y = transform.position.y,
            z = transform.position.z,
            index = this.index,
        });
    }
    public void SyncPosition(MsgSyncEnmy msg)
    {
        transform.position = new Vector3(msg.x, msg.y, msg.z);
     
    }
    public void CheckAttackOver()
    {
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (stateInfo.IsName("Attack") && stateInfo.normalizedTime > 1)
        {
            curState = State.idel;
        }
    }
    public void CheckHit()
    {
        Vector3 atkCenter = transform.position + transform.forward * atkRange;
        soundPlayer.PlayAudio(atkSound);
        Collider[] colliders = Physics.OverlapSphere(atkCenter, atkRange, LayerMask.GetMask("character"));
        foreach (var item in colliders)
        {

            BaseCharacter hitCharacter = item.GetComponentInParent<BaseCharacter>();
            if (hitCharacter.isDide)
            {
                return;
            }
            if (hitCharacter.id == GameMain.Instance.id)
            {
                NetManager.Send(new MsgPlayerGetHit
                {
                    id = hitCharacter.id,
                    damage = this.damage
                });
                return;
            }
        }
    }
    public void SyncSetTarget()
    {
        if (curState == State.die)
        {
            return;
        }
        if (GameMain.Instance.id != BattleManager.owenerId)
        {
            return;
        }
        var msg = new MsgSetTarget();
        string[] ids = new string[BattleManager.characters.Count];
        int i = 0;
        foreach (var item in BattleManager.characters.Keys)
        {
            ids[i] = item;
            i++;
        }
        msg.id = ids[Random.Range(0, ids.Length)];
        msg.index = this.index;
        NetManager.Send(msg);
    }

    public void ChangeTarget(Transform target)
    {
        this.target = target;
    }
    public virtual void RotateUpdate()
    {
        if (curState == State.atk)
        {
            return;
        }
        Vector3 targetDire = new Vector3(target.position.x, transform.position.y, target.position.z)
            - transform.position;

        //射线检测是否有障碍物

        RaycastHit hit;
        if (Physics.Raycast(transform.position, targetDire, out hit, 2f))
        {
            if (hit.collider.tag == "Buding" || hit.collider.tag == "Metal")
            {
                Vector3 northOfHit = new Vector3(hit.point.x, hit.point.y, hit.point.z + 1);
                direction = Quaternion.LookRotation(hit.point - northOfHit);
                Debug.DrawLine(hit.point, northOfHit, Color.red);
            }
            else
            {
                direction = Quaternion.LookRotation(targetDire);
            }
        }
        else
        {
            direction = Quaternion.LookRotation(targetDire);
        }
        transform.rotation = Quaternion.Lerp(transform.rotation, direction, rotateSpeed * Time.deltaTime);
    }
    public void MoveUpdate()
    {
        if (curState == State.atk || IsInMainRange() || curState == State.getHit)
        {
            return;
        }
        curState = State.running;
        transform.Translate(Vector3.forward * curSpeed * Time.deltaTime);
    }

    public bool IsInMainRange()
    {
        Vector3 a = new Vector3(target.position.x, transform.position.y, target.position.z);
        return Vector3.Distance(transform.position, a) <= mainDitance;
    } 
    public void CheckAtk()
    {
        curAtkCd-=Time.deltaTime;
        if (curAtkCd > 0)
        {
            return;
        }
        if (IsInMainRange())
        {
            Attack();
        }
    }
    public void Attack()
    {
        curAtkCd = attackCd ;
        curState = State.atk;
    }
    public void StateUpdate()
    {
        if (curState == lastState)
        {
            return;
        }
        if (curState == State.running)
        {
            imCtr.PlayeAnimation("Run");
            soundPlayer.PlayAudioLoop("Sound_MonsterRun");
            lastState = curState;
            return;
        }
        soundPlayer.CanselPlayAudio();

        if (curState == State.atk)
        {
            imCtr.PlayeAnimation("Attack");
        }
        if (curState == State.idel)
        {
            imCtr.PlayeAnimation("Idel");
        }
        if (curState == State.die)
        {
            soundPlayer.CanselPlayAudio();
            imCtr.PlayeAnimation("Die");
            Destroy(gameObject,2.5f);
        }
 


        lastState = curState;
    }
    public void SetStrtPos(int pos, float xoffset, float zoffset)
    {
        if (pos == 0)
        {
            transform.position = new Vector3(68 + xoffset, 1,
            -118 + zoffset);
        }
        if (pos == 1)
        {
            transform.position = new Vector3(-128 + xoffset, 1,
         -118 + zoffset);
        }
        if (pos == 2)
        {
            transform.eulerAngles = new Vector3(0, 90, 0);
            transform.position = new Vector3(-307 + xoffset, 1,
            207 + zoffset);
        }
        if (pos == 3)
        {
            Debug.Log("pos 3");
            transform.eulerAngles = new Vector3(0, 180, 0);
            transform.position = new Vector3(152 + xoffset, 1,
         345 + zoffset);
        }
    }

    public void GetHit(string id, float damage)
    {
        if (curHp <= 0)
        {
            Debug.Log("had die");
            return;
        }
        curHp -= damage;
        curSpeed = speed - 1;
        StartCoroutine(ReSpeed(0.8f));
        if (curHp <= 0 && GameMain.Instance.id == id)
        {
            NetManager.Send(new MsgEnmyDie
            {
                index = index,
                id = id,
            });
        }
    }
    IEnumerator ReSpeed(float delay)
    {
        yield return new WaitForSeconds(delay);
        curSpeed = speed;
    }
    public void SyncDeath()
    {
        curState = State.die;
        GetComponent<Collider>().isTrigger = true;
        GetComponent<Rigidbody>().useGravity = false;
    }
    public void AddAnmationEvent()
    {
        var clips = animator.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name == "Melee Right Attack 02")
            {
                if (clips[i].events.Length != 0)
                {
                    return;
                }
                AnimationEvent hitEvent = new AnimationEvent();
                hitEvent.functionName = "CheckHit";
                hitEvent.time = 0.5f;
                clips[i].AddEvent(hitEvent);
                break;
            }
        }
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name == "Take Damage")
            {
                if (clips[i].events.Length != 0)
                {
                    return;
                }
                AnimationEvent reSpeedEvent = new AnimationEvent();
                reSpeedEvent.functionName = "ReSpeed";
                reSpeedEvent.time = 0.15f;
                clips[i].AddEvent(reSpeedEvent);
                break;
            }
        }
        animator.Rebind();
    }
}
