using UnityEngine;

public class Tatan : BaseMonster
{
    // Start is called before the first frame update
    void Start()
    {
        getHitFixName = "Bullet_Tatan";
        monsterName = "钢铁锯人";
        maxHp =450;
        damage = 20;
        atkRange = 1.15f;
        mainDitance = 2f;
        speed = 2.8f;
        rotateSpeed = 5;
        attackCd = 1f;
        curAtkCd = attackCd ;
        atkSound = "Sound_Saw";
        // Stats must be assigned before base.Start, which copies maxHp and speed into the current
        // values.
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}
