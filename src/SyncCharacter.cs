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
        Vector3 c_p = transform.position;
        // Remote players are eased toward the last received pose over about 0.1 s, matching the
        // send interval.
        c_p = Vector3.SmoothDamp(c_p, forecastPos, ref refPos, 0.1f);
        transform.position = c_p;
        // Euler angles are smoothed component-wise as angles, so a turn across 0/360 takes the short
        // way round.
        Vector3 c_r = transform.eulerAngles;
        transform.eulerAngles = new Vector3(Mathf.SmoothDampAngle(c_r.x, forecastRot.x, ref refRot.x, 0.1f),
            Mathf.SmoothDampAngle(c_r.y, forecastRot.y, ref refRot.y, 0.1f), Mathf.SmoothDampAngle(c_r.z, forecastRot.z, ref refRot.z, 0.1f));
    }

    public void SyncPos(MsgSyncPlayer msg)
    {
        Vector3 sPos = new Vector3(msg.x, msg.y, msg.z);
        Vector3 sRot = new Vector3(msg.ex, msg.ey, msg.ez);
        forecastPos = sPos;
        forecastRot = sRot;
        LookVe(msg.headtx);
        // Movement animation is updated only when input changes; position and head pitch are
        // applied every message.
        if (lasth == msg.movh && lastv == msg.movv)
            return;
        MoveSync(msg.movh, msg.movv);

        lasth = msg.movh;
        lastv = msg.movv;
    }

    public void SyncSquat(MsgSquat msg)
    {
        bool value = msg.value == 0 ? true : false;
        Squat(value);
    }

    public void SyncAim(MsgAim msg)
    {
        bool value = msg.value == 0 ? true : false;
        Aim(value);
    }

    public void SyncReload(MsgReload msg)
    {
        Relode(true);
    }

    public void SyncFire(MsgFire msg)
    {
        Vector3 vector3 = new Vector3(msg.x, msg.y, msg.z);
        myWepen.bulletDistnt = vector3;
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
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(3);

        //动画播放结束
        if (stateInfo.IsName("reload") && stateInfo.normalizedTime > 1f)
        {
            animationCtr.UnPlayAnimation("Relode");
        }
    }

}
