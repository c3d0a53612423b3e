/*
 * Drives a remote player's copy from network messages. Sync handlers store the latest pose or
 * replay actions through the BaseCharacter methods, and each Update smooths the transform toward
 * the stored pose and ends finished reload animations. MsgSquat and MsgAim value 0 means on and 1
 * means off.
 */
using UnityEngine;

public class SyncCharacter : BaseCharacter
{

    Vector3 forecastPos;  //预测位置
    Vector3 forecastRot;  //预测旋转

    float lasth;
    float lastv;
    void Update()
    {
        base.Update();
        ForecastUpdate();
        CheckReloadUpdate();
    }

    Vector3 refPos;
    Vector3 refRot;
    public void ForecastUpdate()
    {
        // Eases toward the last received position with a 0.1 second smoothing time, so snapshots
        // blend instead of jumping.
        transform.position = Vector3.SmoothDamp(transform.position, forecastPos, ref refPos, 0.1f);
        // Euler angles are smoothed component-wise as angles, so a turn across 0/360 takes the short
        // way round.
        Vector3 rot = transform.eulerAngles;
        transform.eulerAngles = new Vector3(Mathf.SmoothDampAngle(rot.x, forecastRot.x, ref refRot.x, 0.1f),
            Mathf.SmoothDampAngle(rot.y, forecastRot.y, ref refRot.y, 0.1f), Mathf.SmoothDampAngle(rot.z, forecastRot.z, ref refRot.z, 0.1f));
    }

    public void SyncPos(MsgSyncPlayer msg)
    {
        forecastPos = new Vector3(msg.x, msg.y, msg.z);
        forecastRot = new Vector3(msg.ex, msg.ey, msg.ez);
        LookVe(msg.headtx);
        // Sound and movement animation are only updated when the received input changes.
        if (lasth == msg.movh && lastv == msg.movv)
            return;
        MoveSync(msg.movh, msg.movv);

        lasth = msg.movh;
        lastv = msg.movv;
    }

    public void SyncSquat(MsgSquat msg)
    {
        Squat(msg.value == 0);
    }

    public void SyncAim(MsgAim msg)
    {
        Aim(msg.value == 0);
    }

    public void SyncReload(MsgReload msg)
    {
        Relode(true);
    }

    public void SyncFire(MsgFire msg)
    {
        myWepen.bulletDistnt = new Vector3(msg.x, msg.y, msg.z);
        Fire(true);
    }

    public void SyncHoldFire(MsgHoldFire msg)
    {
        Fire(false);
    }

    public void SyncReAmoon(MsgReAmoon msg)
    {
        myWepen.Relode(msg.number);
    }

    //装弹动态更新
    void CheckReloadUpdate()
    {
        // Only the animation is ended here; ammo arrives separately through SyncReAmoon.
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(3);

        //动画播放结束
        if (stateInfo.IsName("reload") && stateInfo.normalizedTime > 1f)
        {
            animationCtr.UnPlayAnimation("Relode");
        }
    }

}
