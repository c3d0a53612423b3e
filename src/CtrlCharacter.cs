/*
 * Local player controller built on BaseCharacter: it owns the camera rig, reads touch controls
 * through static UI events plus a few keyboard keys, and applies each action locally before
 * sending a matching network message for remote copies to replay. Each Update applies held fire,
 * aim-camera easing and reload completion, runs the base ground and hand checks, then sends a
 * throttled pose snapshot; camera squat easing runs in FixedUpdate. SetCamer, called from Start,
 * and Inint must both have run before input arrives. A shadow object keeps the unaimed camera pose
 * so that leaving aim can restore it.
 */
using UnityEngine;

//控制角色，具有镜头，ui等
public class CtrlCharacter : BaseCharacter
{
    /// <summary>
    /// Minimum seconds between pose snapshots; 0.1 gives at most about ten per second.
    /// </summary>
    public static float syncInterval = 0.1f;
    /// <summary>
    /// Keeps the free-look camera pose even while the real camera is parented to the weapon for
    /// aiming.
    /// </summary>
    private GameObject playerCamerShaowd;  //镜头虚拟体
    private Camera playerCamer;  //镜头
    private Camera scopCamer;  //镜头

    private GameObject camerPoint;   //镜头控制点虚拟体
    public float camerRotateSpeed;   //镜头旋转速度

    private Vector3 startSqutDirection;  //镜头蹲地点
    public float camerSquatSpeed;   //蹲起速度
    public Transform camerAimPs;  //镜头瞄准点

    public bool fireButtonDown;   //开火键状态
    private bool startSquat;  //是否开始蹲起操作
    private bool camerIsAim;  //是否过度瞄准
    public int myAmoon;  //弹药量
    private float headv;  //头部旋转

    private float lastSendSyncTime;  //上一次发送同步时间

    float h;
    float v;

    private Transform centerPoint;
    /// <summary>
    /// Handlers go onto static events that outlive this object, so OnDisable removes the same ones.
    /// </summary>
    void Start()
    {
        myAmoon = 1234;
        SetCamer();
        EasyJoystick.On_JoystickMove += OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd += OnJoystickStop;
        AimButton.aimEvent += TouchAimButton;
        SquatButton.squatEvent += TouchSquatButton;
        TouchAear.touchEvent += TouchRotateAir;
        FireButton.fireEvent += TouchFireButton;
        ReloadButton.reloadEvent += CtrRelode;
        JumpButton.jumpEvent += OnclickJumpBt;
        SkillButton.fireSkill += SyncSkill;

        gameObject.AddComponent<SelectGroundItem>();
        centerPoint = GameObject.Find("Root/Canvas/Panel/UiIcon/CenterPoin").transform;

    }

    void Update()
    {

        if (isDide)
            return;

        // Y and H tilt the view like a vertical touch drag, W walks forward, Space jumps and X
        // holds fire.
        if (Input.GetKey(KeyCode.Y))
        {
            TouchRotateAir(new Vector2(0, 5f));
        }
        if (Input.GetKey(KeyCode.H))
        {
            TouchRotateAir(new Vector2(0, -5f));
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump(h,v);
        }
        if (Input.GetKey(KeyCode.W))
        {
            Move(0, 1f);
        }
     

        if (Input.GetKey(KeyCode.X))
        {
            fireButtonDown = true;
        }
        if (Input.GetKeyUp(KeyCode.X))
        {
            fireButtonDown = false;
        }

        // Leaving the ground while aiming drops out of aim and shows the crosshair again.
        if (!isOnLand && animator.GetBool("Aim"))
        {
            ResetAimCamer();
            centerPoint.GetComponent<CenterPoint>().Show();
        }


        // The crosshair widens when airborne, firing, or when both h and v are nonzero, and
        // shrinks back otherwise.
        if (!isOnLand || animator.GetBool("Fire") || (h!=0 && v!=0))
        {
            CenterPoint.expand();
        }
        else
        {
            CenterPoint.back();
        }

        if (fireButtonDown)
        {
            CtrFire();
        }

        AimUpdata();
        CheckReloadUpdate();
        // base.Update is called explicitly because this Update replaces it, so hand alignment and
        // ground detection still run; the snapshot goes out last.
        base.Update();
        SyncUpdate();
    }

    private void FixedUpdate()
    {
        CamerSquatUpdata();
    }

    //角色同步事件
    public void SyncUpdate()
    {
        // Throttled by Time.time: after a send at 5.0 a call at 5.05 returns, while one at 5.1 or
        // later sends.
        if (Time.time - lastSendSyncTime < syncInterval)
            return;

        lastSendSyncTime = Time.time;

        MsgSyncPlayer msg = new MsgSyncPlayer();
        msg.x = transform.position.x;
        msg.y = transform.position.y;
        msg.z = transform.position.z;
        msg.ey = transform.eulerAngles.y;
        msg.ex = transform.eulerAngles.x;
        msg.ez = transform.eulerAngles.z;
        // headv and the raw joystick axes travel with the pose so remote copies can animate head
        // pitch and walk or run.
        msg.headtx = headv;
        msg.movh = h;
        msg.movv = v;

        NetManager.Send(msg);
    }

    public void SyncSkill(int index)
    {
        // A skill still on cooldown is not requested; otherwise only its index and target are sent
        // and nothing is fired here.
        SkillDate skillDate = skillManager.GetSkillDate(index);
        if (skillDate.curCd > 0)
            return;
        MsgFireSkill msg = new MsgFireSkill();
        SyncSkillDate syncSkillDate = new SyncSkillDate();
        syncSkillDate.index = index;
        syncSkillDate.tarx = skillDate.target.x;
        syncSkillDate.tary = skillDate.target.y;
        syncSkillDate.tarz = skillDate.target.z;

        msg.skillDate = syncSkillDate;
        NetManager.Send(msg);
    }



    public override void Die()
    {
        // Aim and squat are released through the button handlers before base.Die sets isDide,
        // because those handlers return early once dead; this also sends both state changes.
        if (animator.GetBool("Aim"))
        {
            TouchAimButton();
        }
        if (animator.GetBool("Squat"))
        {
            TouchSquatButton();
        }


        base.Die();
    }

    #region 各种按钮事件
    //装弹事件
    public void CtrRelode()
    {
        if (isDide)
            return;
        // No reload starts while one is already running, when reserve ammo is empty, or when the
        // magazine is full.
        if (animator.GetBool("Relode"))
            return;

        if (myAmoon <= 0||myWepen.courBullets==myWepen.maxBullets)
            return;

        // Aim is left through the button handler so the camera is restored and the aim change is
        // sent.
        if (animator.GetBool("Aim"))
        {
            TouchAimButton();
        }

        Relode(true);
        NetManager.Send(new MsgReload());
    }

    public void OnclickJumpBt()
    {
        if (isDide)
            return;
        // Speed is recalculated first so the jump's air drift uses the speed for the current
        // state.
        CheckSpeed();
        Jump(h,v);
    }

    public override void Jump(float h,float v)
    {
        // Pressing jump while squatting stands up instead of jumping.
        if (animator.GetBool("Squat"))
        {
            TouchSquatButton();
            return;
        }

        // Jumping is refused in the air or while a jump coroutine is still running.
        if (!isOnLand || isJump)
            return;


        if (animator.GetBool("Aim"))
        {
            TouchAimButton();
        }
        
        base.Jump(h,v);
        MsgJump msg = new MsgJump();
        msg.h = h;
        msg.v = v;
        NetManager.Send(msg);
    }

    //开火事件
    public void CtrFire()
    {
        // An empty magazine turns the fire press into a reload attempt.
        if (myWepen.courBullets <= 0)
        {
            CtrRelode();
            return;
        }
        // While reloading or on weapon cooldown, an active fire pose is cleared and MsgHoldFire is
        // sent so remote copies stop too.
        if (animator.GetBool("Relode") || myWepen.courCd > 0)
        {
            if (animator.GetBool("Fire"))
            {
                Fire(false);
                NetManager.Send(new MsgHoldFire());
            }
            return;
        }

        //射线放出位置
        int hr = Random.Range(-2, 2);
        // Integer Random.Range excludes its maximum, so each offset is -2 to 1 pixels from screen
        // centre; aiming removes the spread.
        int hv = Random.Range(-2, 2);
        if (animator.GetBool("Aim"))
        {
            hr = hv = 0;
        }

        // The target is where the centre ray hits bulletTarg within bulletDistance; on a miss it
        // is bulletDistance along the camera's forward from the camera, shifted by the same
        // spread.
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2 + hr, Screen.height / 2 + hv));
        if (Physics.Raycast(ray, out RaycastHit hit, myWepen.bulletDistance, LayerMask.GetMask("bulletTarg")))
        {
            myWepen.bulletDistnt = hit.point;
        }
        else
        {
            Vector3 bulletFarPost = new Vector3(playerCamer.transform.position.x + hr, playerCamer.transform.position.y + hv, playerCamer.transform.position.z);
            myWepen.bulletDistnt = bulletFarPost + playerCamer.transform.forward * myWepen.bulletDistance;
        }

        Fire(true);

        // Recoil kicks the view up by 1 to 2 and sideways by up to 1 through the same path as
        // touch rotation.
        TouchRotateAir(new Vector2(Random.Range(-1f, 1f), Random.Range(1f, 2f)));

        MsgFire msg = new MsgFire();
        msg.x = myWepen.bulletDistnt.x;
        msg.y = myWepen.bulletDistnt.y;
        msg.z = myWepen.bulletDistnt.z;
        NetManager.Send(msg);
    }

    //摇杆移动事件
    private void OnJoystickMove(MovingJoystick action)
    {
        if (isDide)
            return;
        h = action.joystickAxis.x;
        v = action.joystickAxis.y;
        // While firing, forward input is capped at 0.85, below Move's 0.9 run threshold, so firing
        // never starts a run.
        if (fireButtonDown && v >= 0.9f)
            v = 0.85f;
        CheckSpeed();
        Move(h,v);
    }

    //摇杆停止事件
    private void OnJoystickStop(MovingJoystick action)
    {
        if (isDide)
            return;
        h = v = 0f;
        Move(0f,0f);
    }

    //镜头触屏旋转事件
    public void TouchRotateAir(Vector2 vector2)
    {
        if (isDide)
            return;
        // Yaw turns the whole body; pitch moves only the camera and its shadow.
        RotateHr(vector2);

        Transform playerCamerTs = playerCamer.transform;
        // The check below stops further tilt once the shadow passes 56 degrees down (local x 56 to
        // 90) or 58 up (local x 270 to 302), and only in the direction that would go further.
        Transform playerCamerShaowdTs = playerCamerShaowd.transform;

        //旋转范围不超过大约60度
        if ((playerCamerShaowdTs.localEulerAngles.x > 56 && playerCamerShaowdTs.localEulerAngles.x < 90 && vector2.y < 0) ||
          ( playerCamerShaowdTs.localEulerAngles.x < 302 && playerCamerShaowdTs.localEulerAngles.x>270 && vector2.y>0))
            return;


        // While aiming the camera sits under the weapon, so only the shadow is pitched;
        // ResetAimCamer later copies the shadow's pose back.
        if (!animator.GetBool("Aim"))
        {
            playerCamerTs.RotateAround(camerPoint.transform.position, -camerPoint.transform.right, vector2.y * camerRotateSpeed * Time.deltaTime);
        }
        playerCamerShaowdTs.RotateAround(camerPoint.transform.position, -camerPoint.transform.right, vector2.y * camerRotateSpeed * Time.deltaTime);

        //镜头转动限制
        if (playerCamerShaowd.transform.localEulerAngles.x > 270)
        {
            // Upward pitch maps to positive head values: x 302 gives (360 - 302) * 0.01724, about
            // 1, and x 331 gives 0.5.
            headv = 0.0172413793103f * (360 - playerCamerShaowd.transform.localEulerAngles.x);
            LookVe(headv);
        }
        else
        {
            // Downward pitch maps to negative values: x 56 gives about -1 and x 28 gives -0.5.
            headv = -0.0178571428571f * playerCamerShaowd.transform.localEulerAngles.x;
            LookVe(headv);
        }
    }

    //开火按钮
    public void TouchFireButton(bool down)
    {
        // Releasing fire always stops the fire pose and sends MsgHoldFire, even if no shot was
        // fired.
        fireButtonDown = down;
        if(down==false)
        {
            Fire(false);
            NetManager.Send(new MsgHoldFire());
        }
    }

    //蹲起按钮
    public void TouchSquatButton()
    {
        if (isDide)
            return;
        if (!isOnLand)
            return;
        // A press during the camera's squat easing is ignored; CamerSquatUpdata clears startSquat
        // once the camera point arrives.
        if (startSquat)
            return;

        Vector3 tmpVector = camerPoint.transform.localPosition;
        if (!animator.GetBool("Squat"))
        {
            Squat(true);
            // The camera point target is 0.2 lower for squatting and 0.2 higher for standing;
            // MsgSquat value 0 means squat and 1 means stand, as SyncCharacter.SyncSquat reads it.
            startSqutDirection = new Vector3(tmpVector.x, tmpVector.y - 0.2f, tmpVector.z);
            MsgSquat msg = new MsgSquat();
            msg.value = 0;
            NetManager.Send(msg);
        }
        else
        {
            Squat(false);
            startSqutDirection = new Vector3(tmpVector.x, tmpVector.y + 0.2f, tmpVector.z);
            MsgSquat msg = new MsgSquat();
            msg.value = 1;
            NetManager.Send(msg);
        }
        startSquat = true;
    }

    //瞄准按钮
    public void TouchAimButton()
    {
        if (isDide)
            return;
        if (!isOnLand)
            return;

        // Aim starts only when not already aiming and not reloading; any other press, including
        // one during a reload, goes through ResetAimCamer.
        if (!animator.GetBool("Aim")&&!animator.GetBool("Relode") )
        {
            Aim(true);
            centerPoint.GetComponent<CenterPoint>().Hide();
            MsgAim msg = new MsgAim();
            msg.value = 0;
            NetManager.Send(msg);
            // Both cameras move under the weapon's camera anchor, keeping their current local
            // offsets; AimUpdata then eases the main camera onto the anchor.
            playerCamer.transform.SetParent(myWepen.CamerPs);
            scopCamer.transform.SetParent(myWepen.CamerPs);
            scopCamer.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            ResetAimCamer();
            centerPoint.GetComponent<CenterPoint>().Show();
        }
    }

    //复原瞄准聚焦
    public void ResetAimCamer()
    {
        // Sends MsgAim value 1 and puts the main camera back under the camera point with the
        // shadow's pose, field of view 60 and the scope off; clearing camerIsAim lets the next aim
        // ease in again.
        Aim(false);
        MsgAim msg = new MsgAim();
        msg.value = 1;
        NetManager.Send(msg);
        playerCamer.transform.SetParent(camerPoint.transform);
        playerCamer.transform.localPosition = playerCamerShaowd.transform.localPosition;
        playerCamer.transform.localEulerAngles = playerCamerShaowd.transform.localEulerAngles;
        playerCamer.fieldOfView = 60;
        scopCamer.gameObject.SetActive(false);
        camerIsAim = false;
    }
    

    //镜头蹲起动态更新
    public void CamerSquatUpdata()
    {
        if (!startSquat)
            return;
        // Finishes within 0.01 of the target; at camerSquatSpeed 2 the 0.2 move takes about 0.1
        // seconds.
        if (Vector3.Distance(camerPoint.transform.localPosition, startSqutDirection) < 0.01f)
        {
            startSquat = false;
            return;
        }
        camerPoint.transform.localPosition = Vector3.MoveTowards(camerPoint.transform.localPosition, startSqutDirection, camerSquatSpeed * Time.deltaTime);
    }

    //瞄准镜头动态更新
    public void AimUpdata()
    {
        if (camerIsAim)
            return;
        if (animator.GetBool("Aim"))
        {
            playerCamer.transform.localEulerAngles = Vector3.zero;
            // Within 0.1 of the anchor the camera snaps onto it; a snipe weapon also narrows the
            // view to 8 degrees and turns on the scope camera.
            if (Vector3.Distance(playerCamer.transform.localPosition, Vector3.zero) < 0.1f)
            {
                //狙击镜头聚焦
                if (myWepen.wepenType == "snipe")
                {
                    playerCamer.fieldOfView = 8;
                    playerCamer.transform.localPosition = Vector3.zero;
                    scopCamer.transform.localPosition = Vector3.zero;
                    scopCamer.gameObject.SetActive(true);
                }
                else
                {
                    playerCamer.transform.localPosition = Vector3.zero;
                }
                //防止过度动态更新
                camerIsAim = true;
                return;
            }

            // Otherwise it moves toward the anchor at 13 units per second with its local rotation
            // held at zero.
            playerCamer.transform.localPosition = Vector3.MoveTowards(playerCamer.transform.localPosition, Vector3.zero, 13 * Time.deltaTime);
        }
    }

    //装弹动态更新
    void CheckReloadUpdate()
    {
        // Reads Animator layer 3; normalizedTime above 1 means the reload state has played through
        // once.
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(3);

        //动画播放结束更改子弹数量
        if (stateInfo.IsName("reload") && stateInfo.normalizedTime > 1f)
        {
            // Reserve ammo pays for the empty slots and any shortfall comes off the magazine: max
            // 30, current 10, reserve 15 gives reserve -5, so num becomes 25 and reserve 0.
            myAmoon -= myWepen.maxBullets - myWepen.courBullets;

            int num = myWepen.maxBullets;
            if (myAmoon < 0)
            {
                num += myAmoon;
                myAmoon = 0;
            }

            //重置动作状态
            Relode(false);
            myWepen.Relode(num);

            Debug.Log("装弹完成");

            MsgReAmoon msg = new MsgReAmoon();
            msg.number = num;
            NetManager.Send(msg);
        }
    }

    //检查速度状态
    void CheckSpeed()
    {
        // States are checked in priority order: air 1, firing speed - 2, aiming speed - 1.8,
        // squatting speed - 1.4, running speed + 1.5, otherwise speed; with speed 5 these are 3,
        // 3.2, 3.6 and 6.5.
        if (!isOnLand)
        {
            curSpeed = 1f;
            return;
        }

        if (fireButtonDown)
        {
            curSpeed = speed - 2f;
            return;
        }

        if (animator.GetBool("Aim"))
        {
            curSpeed = speed-1.8f;
            return;
        }

        if (animator.GetBool("Squat"))
        {
            curSpeed = speed - 1.4f;
            return;
        }

        if (animator.GetBool("Run"))
        {
            curSpeed = speed + 1.5f;
            return;
        }

        curSpeed = speed;
    }
    #endregion


    //个性化设置
    public void SetCamer()
    {
        // The main camera goes under a new camera point at head height behind the character, and
        // the shadow starts at the same local pose.
        playerCamerShaowd = new GameObject("CmShaow");
        camerRotateSpeed = 10f;
        camerPoint = new GameObject("Point");
        camerPoint.transform.SetParent(transform);
        camerPoint.transform.localPosition = new Vector3(0, 1.729f, 0.209f);
        Camera.main.transform.SetParent(camerPoint.transform);
        Camera.main.transform.localPosition = new Vector3(0.236f, -0.025f, -1.44000006f);
        Camera.main.transform.localEulerAngles = Vector3.zero;
        playerCamerShaowd.transform.SetParent(camerPoint.transform);
        playerCamerShaowd.transform.localPosition = Camera.main.transform.localPosition;
        playerCamerShaowd.transform.localEulerAngles = Vector3.zero;
        playerCamer = Camera.main;
        camerSquatSpeed = 2f;
        scopCamer = GameObject.Find("ScopCamera").GetComponent<Camera>();
        scopCamer.gameObject.SetActive(false);
    }

    public override void Inint(string name)
    {
        // Base setup must run first because it provides the SkillManager whose first SkillDate is
        // bound to the skill button.
        base.Inint(name);
        SkillButton skillBt = GameObject.Find("Root/Canvas/Panel/UiItemPanel/SkillBt").transform.GetComponent<SkillButton>();
        skillBt.skillDate = skillManager.skillDates[0];
        skillBt.Init();
    }

    private void OnDisable()
    {
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= OnJoystickStop;
        AimButton.aimEvent -= TouchAimButton;
        SquatButton.squatEvent -= TouchSquatButton;
        TouchAear.touchEvent -= TouchRotateAir;
        FireButton.fireEvent -= TouchFireButton;
        ReloadButton.reloadEvent -= CtrRelode;
        JumpButton.jumpEvent -= OnclickJumpBt;
        SkillButton.fireSkill -= SyncSkill;
    }
}
