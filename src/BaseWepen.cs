/*
 * Gives a character a pickup-able gun whose stats come from configuration. Inint builds the gun
 * model under this object, reads its stats from ConfigFileManager.configDic under the given name,
 * and adds a trigger collider tagged GroundItem and a SoundPlayer. Inint must run before Fire or
 * CreatBullet, since it sets bulletPosition, bulletGob, fireFx and soundPlayer. Fire plays the
 * shot sound and spawns a pooled bullet through CreatBullet, which copies owner, damage, range and
 * speed into it. Fire also shows a pooled muzzle effect, takes one round and restarts courCd,
 * which Update counts down each frame. Fire reads neither courCd nor courBullets, so the check
 * before firing is left to its caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseWepen : MonoBehaviour
{
    public string wepenTypeName;//基础枪械预制体名字
    public float fireCd;//射击速度
    /// <summary>
    /// Remaining cooldown in seconds: Update lowers it each frame and Fire resets it to fireCd; its
    /// first value comes from config.
    /// </summary>
    public float courCd;
    public int maxBullets;//弹夹容量
    public int courBullets;//当前弹夹容量
    public int damage;//伤害
    public float bulletSpeed;//子弹速度
    public float bulletDistance;//子弹射击距离
    public BaseCharacter owener;//归属者
    private Transform bulletPosition;//子弹生成位置
    private GameObject bulletGob;//子弹
    private GameObject fireFx;//开枪特效
    /// <summary>
    /// Set once in Inint as bulletPosition.forward * bulletDistance, e.g. forward (0,0,1) with
    /// distance 100 gives (0,0,100); it keeps that value when the gun later turns unless something
    /// reassigns it.
    /// </summary>
    public Vector3 bulletDistnt;//子弹行进目标
    public Transform CamerPs;//摄像机在枪上位置
    public string wepenType;//枪械类型
    string shootSound;//枪口声音
    SoundPlayer soundPlayer;
    
    //枪械开枪方法
    public void Fire()
    {
        Debug.Log("fire");
        //播放枪口声音
        soundPlayer.PlayAudio(shootSound);
        //生成子弹
        CreatBullet(bulletDistnt);
        //生成开枪特效
        GameObject gob = MonoSingleton<GameObjectPool>.instance.CreatObject("fireFx", fireFx, bulletPosition.position, bulletPosition.rotation);
        // Parenting the flash to the gun makes it move with the gun for as long as it lives.
        gob.transform.SetParent(this.transform);
        MonoSingleton<GameObjectPool>.instance.CollectObject(gob,1);
        //弹夹容量-1
        courBullets--;
        //设置开枪cd
        courCd = fireCd;
    }

    //装填方法
    public void Relode(int number)
    {
        // Sets the magazine count to number outright rather than adding to it, and does not hold
        // it within maxBullets.
        courBullets = number;
    }
    

    private void Update()
    {
        // Not clamped, so it can end slightly negative, e.g. 0.02 left minus a 0.05 s frame gives
        // -0.03.
        if (courCd>0)
        {
            courCd -= Time.deltaTime;
        }
    }

    //初始化
    public void Inint(string name)
    {
        wepenTypeName = name;
        //生成身上枪械的基础模型
        GameObject wepen = Instantiate<GameObject>(ResourceFactory<GameObject>.LoadResource(name));//生成枪模型
        // Transform.Find returns null if the model has no child named BulletPosition; the
        // bulletDistnt line below and every later shot read it.
        bulletPosition = wepen.transform.Find("BulletPosition");//找到生成子弹的位置中点
        wepen.transform.SetParent(transform);   //把枪
        wepen.transform.localPosition = Vector3.zero;//摆在手上
        wepen.transform.localEulerAngles = Vector3.zero;
        CamerPs = wepen.transform.Find("CamerPosition");//找到摄像机在枪上的位置

        //添加碰撞组件
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        //配置碰撞组件参数
        box.center = Vector3.zero;
        // The collider goes on this object, not on the spawned model, so its size is fixed
        // whatever model is loaded.
        box.size = new Vector3(0.1f, 1.15f, 2.3f);
        box.isTrigger = true;//设置为碰撞器
        //设置tag便于拾取检测
        transform.tag = "GroundItem";   

        //获取 基础配置信息包括射速，伤害弹速弹夹容量等等
       //获取基础枪械配置信息
        Dictionary<string, string> dic = ConfigFileManager.configDic[name];
        //枪械射击cd
        fireCd = float.Parse(dic["fireCd"], System.Globalization.CultureInfo.InvariantCulture);
        //枪口cd
        courCd = float.Parse(dic["courCd"], System.Globalization.CultureInfo.InvariantCulture);
        //弹夹大小
        maxBullets = int.Parse(dic["maxBullets"]);
        //弹夹实际可装弹量大小
        courBullets = int.Parse(dic["courBullets"]);
        //伤害
        damage = int.Parse(dic["damage"]);
        //子弹速度
        bulletSpeed = float.Parse(dic["bulletSpeed"], System.Globalization.CultureInfo.InvariantCulture);
        //子弹射击距离
        bulletDistance = float.Parse(dic["bulletDistance"], System.Globalization.CultureInfo.InvariantCulture);
        //枪械类型
        wepenType = dic["wepenType"];
        //枪口声音
        shootSound = dic["shootSound"];

        //加载子弹信息
        bulletGob = ResourceFactory<GameObject>.LoadResource("Bullet_Bullet");
        //加载开枪特效信息
        fireFx = ResourceFactory<GameObject>.LoadResource("Fx_Shot");
        // Bullets copy this as belongTo, and Bullet.HitTarget reads belongTo.id when an Enemy is
        // hit.
        owener = null;//枪械是否有归属者，一般为捡起武器后才有
        //子弹飞行目标计算
        bulletDistnt =bulletPosition.forward* bulletDistance;

        //声音播放装置
        soundPlayer = gameObject.AddComponent<SoundPlayer>();
        soundPlayer.Init();
        // Reads the AudioSource on this object after SoundPlayer is added and set up; it is made
        // fully 3D, fading linearly to silence at 100 units.
        AudioSource source = GetComponent<AudioSource>();
        source.rolloffMode = AudioRolloffMode.Linear;
        source.spatialBlend = 1;
        source.maxDistance = 100;
    }

    //生成子弹方法
    public void CreatBullet(Vector3 dis)
    {
        GameObject gob;
        //创建子弹
         gob  = MonoSingleton<GameObjectPool>.instance.CreatObject("bullet", bulletGob, bulletPosition.position, bulletPosition.rotation);
        //如果没有创建子弹要添加子弹脚本
        if (gob.GetComponent<Bullet>() == null)
        {
            gob.AddComponent<Bullet>();
        }
        //初始化子弹信息
        Bullet bullet = gob.GetComponent<Bullet>();
        bullet.belongTo = owener;
        bullet.damage = this.damage;
        bullet.maxDistance = this.bulletDistance;
        bullet.speed = this.bulletSpeed;
        //子弹射击方法
        bullet.RayCheck(dis);
    }

    //射线检测在地板上
    public void RayToLand()
    {
        RaycastHit hit;
        // The ray length is y + 4 on the bulletTarg layer only, so from y = 2 it reaches 6 units
        // down, to world y = -4.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, transform.position.y + 4, LayerMask.GetMask("bulletTarg")))
        {
            //当物体落到地面后调整坐标生成
            if (hit.collider.tag == "Buding" || hit.collider.tag == "Metal")
            {
                transform.position = hit.point;
                // Places the gun at the hit point, turned 90 degrees on z so it lies on its side,
                // with scale reset to 1.
                transform.eulerAngles = new Vector3(0, 0, 90);
                transform.localScale = Vector3.one;

            }

        }
    }

}
