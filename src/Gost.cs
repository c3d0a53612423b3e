/*
 * A fast, low-damage BaseMonster whose Start sets its stats before base.Start, which copies maxHp
 * into curHp and speed into curSpeed, so the order matters. It replaces the base steering with its
 * own obstacle handling.
 */
using UnityEngine;

public class Gost : BaseMonster
{
    // Start is called before the first frame update
    void Start()
    {
        getHitFixName = "Bullet_Gost";
        monsterName = "卑恶幽灵";
        maxHp =120;
        damage = 5;
        atkRange = 0.75f;
        mainDitance = 1.2f;
        speed = 3.1f;
        rotateSpeed = 5;
        attackCd = 0.8f;
        curAtkCd = attackCd ;
        atkSound = "Sound_Nife";
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
    public override void RotateUpdate()
    {
        if (curState == State.atk)
        {
            return;
        }
        Vector3 targetDire = new Vector3(target.position.x, transform.position.y, target.position.z)
            - transform.position;

        //射线检测是否有障碍物

        RaycastHit hit;
        // With a Buding-tagged collider within 2 units toward the target, the ghost jumps to 1.5
        // units beyond the target along that line and restarts its attack cooldown, and direction
        // keeps its previous value for the turn.
        if (Physics.Raycast(transform.position, targetDire, out hit, 2) && hit.collider.tag == "Buding")
        {
            transform.position = (targetDire.normalized * 1.5f) + target.position;
            curAtkCd = attackCd;
        }
        else
        {
            direction = Quaternion.LookRotation(targetDire);
        }
        transform.rotation = Quaternion.Lerp(transform.rotation, direction, rotateSpeed * Time.deltaTime);
    }
}
