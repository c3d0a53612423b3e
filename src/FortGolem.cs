using UnityEngine;

public class FortGolem : BaseMonster
{
    // Start is called before the first frame update
    void Start()
    {
        getHitFixName = "Bullet_FortGolem";
        monsterName = "森林泰坦";
        maxHp =800;
        damage = 40;
        atkRange = 2.85f;
        mainDitance = 5f;
        speed = 2;
        rotateSpeed = 5;
        attackCd = 0.5f;
        // The first swing waits one full cooldown.
        curAtkCd = attackCd ;
        atkSound = "Sound_Ram";
        // Fields are set before base.Start, which copies maxHp and speed into curHp and curSpeed.
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}
