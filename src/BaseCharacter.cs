/*
 * Shared character behaviour for both the locally controlled player and networked copies. It
 * builds the character at runtime and turns movement, aim, fire, reload, squat and jump requests
 * into Moto calls, Animator parameters through AnimationCtr, and looping body or weapon sounds. It
 * also tracks health and ground contact. Inint must run first, since it creates the model,
 * collider, Rigidbody, Moto, AnimationCtr and both SoundPlayers, and looks up the hand bones and
 * SkillManager that the other methods use. Each frame Update keeps the weapon hand aligned and
 * refreshes isOnLand, which gates squatting, jumping and whether Move also translates the body
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//角色类：驱动，属性参数
public class BaseCharacter : MonoBehaviour
{
    //角色基本信息
    public int index;  //编号
    public string id;   //唯一id
    public string playerName;   //昵称
    /// <summary>
    /// Base speed; curSpeed is the value actually used for translation and is recomputed from it
    /// per state by CtrlCharacter.CheckSpeed.
    /// </summary>
    public float speed;   //速度类型
    public float curSpeed;
    public float hp;   //生命值
    public float curHp;

    public Animator animator;   //动画组件
    public Moto moto;   //角色驱动
    public AnimationCtr animationCtr;    //角色动画控制器
    private SoundPlayer bodySoundPlayer;  //身体放出的声音
    public BaseWepen myWepen;   //角色所持有武器
    public Transform hand;  //角色的双手骨骼
    public Transform handPos;  //角色的动作骨骼
    private SoundPlayer handSoundPlayer;  //武器放出的声音
    public bool isOnLand;    //角色是否在地面上
    public bool isJump;   //角色是否在跳跃
    public bool isDide;   //是否死亡
    private CapsuleCollider capsuleCollider;   //角色碰撞体
    public string characterName;   //角色代号

    public SkillManager skillManager;
    //驱动角色移动
    public void Move(float hr, float ve)
    {
        // While airborne the body is translated here as well, on top of the Moto translation
        // further down.
        if (isOnLand == false)
        {
            Vector3 dirction = new Vector3(hr, 0, ve).normalized;
            transform.Translate(dirction * curSpeed * Time.deltaTime);
        }

        // Forward input above 0.9 counts as running unless squat, aim or fire is active: ve 0.95
        // with none set runs, while 0.85, or 0.95 while aiming, falls through to walking.
        if (ve > 0.9f && !animator.GetBool("Squat") && !animator.GetBool("Aim") && !animator.GetBool("Fire"))
        {
            bodySoundPlayer.PlayAudioLoop("Sound_Run");
            moto.Run(hr, ve);
            return;
        }
        moto.UnRun();

        // Zero input stops the footstep loop and any other input keeps the walk loop; Moto.Move
        // still runs so Hr and Ve drop to zero.
        if (hr == 0 && ve == 0)
            bodySoundPlayer.CanselPlayAudio();
        else
            bodySoundPlayer.PlayAudioLoop("Sound_Walk");
        moto.Move(hr, ve);
    }

    /// <summary>
    /// Looks up the locally stored SkillDate by the index in the message and overwrites its target
    /// and owner in place before handing that same instance to SkillManager.FireSkill.
    /// </summary>
    public virtual void FireSkill(MsgFireSkill msg)
    {
        SyncSkillDate syncSkillDate = msg.skillDate;
        SkillDate skillDate = skillManager.skillDates[syncSkillDate.index];
        skillDate.target = new Vector3(syncSkillDate.tarx, syncSkillDate.tary, syncSkillDate.tarz);
        skillDate.belongTo = this;
        skillManager.FireSkill(skillDate);
    }

    public void AddHp(float adHp)
    {
        // Heals up to the cap: with hp 100 and curHp 90, adding 25 gives 100.
        curHp += adHp;
        if (curHp > hp)
            curHp = hp;
    }

    //同步角色移动
    public void MoveSync(float hr, float ve)
    {
        // Remote counterpart of Move: it only drives sounds and animation parameters, never the
        // transform, because a remote copy's position comes from SyncCharacter's smoothing.
        if (hr == 0 && ve == 0)
        {
            bodySoundPlayer.CanselPlayAudio();
            animationCtr.UnPlayAnimation("Run");
            animationCtr.PlayAnimation("Hr", hr);
            animationCtr.PlayAnimation("Ve", ve);
            return;
        }

        if (ve > 0.9f)
        {
            // Mirrors the local rule that squat, aim or fire suppress running, so a remote player
            // holding forward while aiming walks.
            if (animator.GetBool("Squat") || animator.GetBool("Aim") || animator.GetBool("Fire"))
            {
                bodySoundPlayer.PlayAudioLoop("Sound_Walk");
                animationCtr.UnPlayAnimation("Run");
                animationCtr.PlayAnimation("Hr", hr);
                animationCtr.PlayAnimation("Ve", ve);
                return;
            }
            bodySoundPlayer.PlayAudioLoop("Sound_Run");
            animationCtr.PlayAnimation("Run");

        }
        else
        {
            bodySoundPlayer.PlayAudioLoop("Sound_Walk");
            animationCtr.UnPlayAnimation("Run");
            animationCtr.PlayAnimation("Hr", hr);
            animationCtr.PlayAnimation("Ve", ve);
        }

    }

    //驱动角色横向旋转
    public void RotateHr(Vector2 vector)
    {
        moto.RotateHr(vector);
    }

    //角色蹲起
    public void Squat(bool value)
    {
        if (!isOnLand)
            return;
        if (value == true)
        {
            moto.Squat();
        }
        else
        {
            moto.UnSquat();
        }
    }

    //头部纵向旋转
    public void LookVe(float ve)
    {
        moto.LookVe(ve);
    }

    //开火
    public virtual void Fire(bool value)
    {
        if (value == true)
        {
            animationCtr.PlayAnimation("Fire");
            // The weapon fires on each true call; the Fire animation bool stays set until a false
            // call clears it.
            myWepen.Fire();
        }
        else
        {
            animationCtr.UnPlayAnimation("Fire");
        }
    }

    //瞄准
    public void Aim(bool value)
    {
        if (value == true)
        {
            // Aiming cancels a run first so the aim pose never overlaps the run state.
            moto.UnRun();
            animationCtr.PlayAnimation("Aim");
            handSoundPlayer.PlayAudio("Sound_Aim");
        }
        else
        {
            animationCtr.UnPlayAnimation("Aim");
        }
    }

    //装弹事件
    public virtual void Relode(bool value)
    {
        if (value == true)
        {
            // Reloading drops the aim pose; the Relode bool is cleared again by a false call once
            // the reload animation has finished.
            animationCtr.UnPlayAnimation("Aim");
            animationCtr.PlayAnimation("Relode");
            handSoundPlayer.PlayAudio("Sound_Reload");
        }
        else
        {
            animationCtr.UnPlayAnimation("Relode");
        }
    }

    //跳跃
    public virtual void Jump(float h, float v)
    {
        // Footsteps stop before the coroutine starts; this method itself does not check isOnLand
        // or isJump.
        bodySoundPlayer.CanselPlayAudio();
        StartCoroutine(JumpCoroutine(h, v));
    }

    public IEnumerator JumpCoroutine(float h, float v)
    {
        isJump = true;

        Rigidbody bodyRigibody = GetComponent<Rigidbody>();
        // One upward impulse at the start; vertical motion afterwards is left to the Rigidbody
        // while the loop adds horizontal drift.
        bodyRigibody.AddForce(new Vector3(0, 100, 0));

        float timer = 0f;
        float mainJumpTime = 0.2f;

        while (isJump)
        {
            transform.Translate(new Vector3(h, 0, v) * curSpeed * 1.2f * Time.deltaTime);

            // Landing is not checked for the first 0.2 seconds, because the ground probe still
            // reports ground right after take-off; after that the loop ends on the first frame
            // isOnLand is true.
            if (timer > mainJumpTime)
            {
                if (isOnLand)
                    isJump = false;
                else
                    isJump = true;
            }
            timer += Time.deltaTime;
            yield return null;
        }

    }

    //绑定武器事件
    public void BindWepen(GameObject wepenGo)
    {
        // A weapon already held is dropped first, so only one weapon is parented to the hand.
        if (myWepen!=null)
        {
            DropWepen(myWepen.gameObject);
        }

        wepenGo.tag = "InHand";
        myWepen = wepenGo.GetComponent<BaseWepen>();
        myWepen.transform.SetParent(hand);
        myWepen.transform.localPosition = Vector3.zero;
        myWepen.transform.localEulerAngles = Vector3.zero;
        myWepen.transform.localScale = Vector3.one;
        myWepen.owener = this;
        // The weapon is parented to the hand bone with an identity local transform and its box
        // collider off while held; DropWepen re-enables it and retags it as a ground item.
        myWepen.GetComponent<BoxCollider>().enabled = false;
    }

    private void MuziHandUpdata()
    {
        // Copies pitch and yaw from handPos to the hand bone with roll forced to zero; Update
        // calls it every frame while alive.
        hand.eulerAngles = new Vector3(handPos.eulerAngles.x, handPos.eulerAngles.y, 0);
    }


    //抛弃武器
    public void DropWepen(GameObject wepenGo)
    {
        BaseWepen wepen = wepenGo.GetComponent<BaseWepen>();
        // Ownership is cleared on both sides and the weapon unparented before RayToLand, so it no
        // longer moves with the character.
        myWepen = null;
        wepen.owener = null;
        wepen.transform.SetParent(null);
        wepen.RayToLand();
        wepenGo.tag = "GroundItem";
        wepenGo.GetComponent<BoxCollider>().enabled = true;
      
    }


    #region 是否在地面上事件

    public void Update()
    {
        if (isDide)
            return;
        MuziHandUpdata();
        CheckLandUpdate();
    }

    public bool IsOutLand()
    {
        // The probe capsule runs from 0.05 below the pivot up to half the collider height, with
        // the radius shrunk by 0.1 (0.21 becomes 0.11 with Inint's values), and only bulletTarg
        // colliders count.
        Vector3 min = transform.position + Vector3.down * 0.05f;
        Vector3 max = transform.position + Vector3.up * capsuleCollider.height * 0.5f;
        float radiu = capsuleCollider.radius - 0.1f;
        Collider[] cols = Physics.OverlapCapsule(min, max, radiu, LayerMask.GetMask("bulletTarg"));

        Debug.DrawLine(max, min, Color.red);

        // True means nothing overlapped, that is, the character is in the air.
        return cols.Length == 0;

    }

    public void CheckLandUpdate()
    {
        isOnLand = !IsOutLand();
        if (!isOnLand)
        {
            animationCtr.UnPlayAnimation("Run");
            animationCtr.UnPlayAnimation("OnLand");
            animationCtr.PlayAnimation("OutLand");
        }

        // OutLand still set while isOnLand is true marks the landing frame: OnLand plays once and
        // Move(0, 0) resets walk parameters and stops footsteps.
        if (animator.GetBool("OutLand"))
        {
            if (isOnLand)
            {
                animationCtr.UnPlayAnimation("OutLand");
                animationCtr.PlayAnimation("OnLand");
                Move(0, 0);
            }
        }
    }
    #endregion

    //受到伤害
    public void GetHit(float damage)
    {
        // Subtracts with no floor, so curHp can go below zero; it does not call Die.
        curHp -= damage;
    }

    public virtual void Die()
    {
        // isDide makes Update and most input handlers return early until Relife clears it.
        isDide = true;
        animationCtr.PlayAnimation("Die");
    }

    public void Relife(MsgPlayerRelife msg)
    {
        // Respawn uses a fixed world position and the hp carried by the message.
        transform.position = new Vector3(-42f, 1f, -107);
        isDide = false;
        curHp = msg.hp;
        animationCtr.UnPlayAnimation("Die");
        RelifeBuding.RelifeEvent();
    }

    public virtual void Inint(string name)
    {
        characterName = name;
        // The model prefab is loaded by name and placed under this object with an identity local
        // transform; MainWepen and HnadPos are then looked up in its hierarchy.
        GameObject go = GameObject.Instantiate(ResourceFactory<GameObject>.LoadResource(name));
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        hand = GetChild.FindChiled(go.transform, "MainWepen");
        handPos = GetChild.FindChiled(go.transform, "HnadPos");
        Debug.Log(hand + handPos.ToString());
        // handPos starts with the hand's rotation so the first MuziHandUpdata does not snap the
        // weapon.
        handPos.eulerAngles = hand.eulerAngles;
        animator = go.GetComponent<Animator>();
        animationCtr = gameObject.AddComponent<AnimationCtr>();
        moto = gameObject.AddComponent<Moto>();
        capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
        capsuleCollider.center = new Vector3(0, 0.94f, 0);
        capsuleCollider.height = 1.85f;
        capsuleCollider.radius = 0.21f;
        Rigidbody rig = gameObject.AddComponent<Rigidbody>();
        // All rotation axes are frozen so physics never tips the character; yaw changes only
        // through transform rotation.
        rig.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        rig.mass = 0.5f;
        rig.drag = 0;

    //武器控制器
        handSoundPlayer = hand.gameObject.AddComponent<SoundPlayer>();
        handSoundPlayer.Init();
        AudioSource handSource = hand.gameObject.GetComponent<AudioSource>();
        // The AudioSource read after Init is made fully 3D with linear falloff before
        // SetDistance(0, 10); the body source below gets the same setup.
        handSource.rolloffMode = AudioRolloffMode.Linear;
        handSource.spatialBlend = 1;
        handSoundPlayer.SetDistance(0, 10);
        transform.tag = "Player";

    //身体控制器
        bodySoundPlayer = gameObject.AddComponent<SoundPlayer>();
        bodySoundPlayer.Init();
        AudioSource bodySource = GetComponent<AudioSource>();
        bodySource.rolloffMode = AudioRolloffMode.Linear;
        bodySource.spatialBlend = 1;
        bodySoundPlayer.SetDistance(0, 10);
        // SkillManager comes from the loaded model, not from this object.
        skillManager = go.GetComponent<SkillManager>();
    }
}
