/*
 * A third-person camera that keeps a fixed offset from target, easing toward it each physics step
 * and orbiting it on input. Start places the camera 1.4 units behind the target on z and records
 * that offset and distance. CamerRotate orbits the camera, rebuilds the offset along the new view
 * direction at the same distance, then turns the target's parent to the camera's yaw.
 */
using UnityEngine;
public class CamerMove : MonoBehaviour
{
    public float h;
    public float v;
    /// <summary>
    /// 目标游戏对象
    /// </summary>
    public Transform target;
    private Vector3 currentVictry=Vector3.zero;
    /// <summary>
    /// 偏移目标对象的位置
    /// </summary>
    Vector3 offset;
    /// <summary>
    /// 跟随的速度
    /// </summary>
    public float followspeed;
    /// <summary>
    /// 摄像机的旋转速度
    /// </summary>
    public float rotateSpeed;
    /// <summary>
    /// 当前摄像机到目标的距离
    /// </summary>
    public float ditance;
    /// <summary>
    /// 最大旋转角度
    /// </summary>
    public float maxRotateAngle;
    /// <summary>
    /// 最小旋转角度
    /// </summary>
    public float minRotateAngle;
    void Start()
    {
        maxRotateAngle = 280;
        minRotateAngle = 80;
        followspeed = 20;
        rotateSpeed = 10;
        transform.position = new Vector3(target.position.x,target.position.y,target.position.z-1.4f);
        offset = target.position - transform.position;
        ditance = Vector3.Distance(target.position,transform.position);
    }

    private void FixedUpdate()
    {
        transform.LookAt(target);
        CamerMoverToTarget();
    }
    public void CamerMoverToTarget() {
        // Snapping within 0.01 stops the Lerp from creeping toward the point without end. With
        // followspeed 20 and a 0.02 s step, each step covers 0.4 of the remaining gap.
        if (Vector3.Distance(transform.position, target.position - offset) < 0.01f)
        {
            transform.position = target.position - offset;
            return;
        }
        transform.position = Vector3.Lerp(transform.position, target.position - offset, followspeed * Time.deltaTime);
    }
    public void CamerRotate(float h,float v) {
        if (h == 0 && v == 0)
        {
            return;
        }
        transform.RotateAround(target.position,Vector3.up,h * rotateSpeed*Time.deltaTime);
        transform.RotateAround(target.position, -target.right, v * rotateSpeed * Time.deltaTime);

        // Keeping ditance fixed means orbiting changes only the direction of the offset, never its
        // length.
        offset = Vector3.Normalize(target.position - transform.position) * ditance;
        RotateTarget();

    }

    public void RotateTarget()
    {
        target.parent.rotation = Quaternion.Euler(target.rotation.x, transform.localEulerAngles.y, target.rotation.z);
    }
}
