/*
 * Moves and animates the character it is attached to. Move and Run translate along the normalized
 * input at the owning character's curSpeed and set animator parameters through AnimationCtr, while
 * the other methods only toggle animation bools or rotate. Start must have cached the character
 * and AnimationCtr before any call arrives.
 */
using UnityEngine;

public class Moto : MonoBehaviour
{
    private BaseCharacter character;
    private AnimationCtr animationCtr;

    void Start()
    {
        character = GetComponent<BaseCharacter>();
        animationCtr = GetComponent<AnimationCtr>();
    }

    public void Move(float hr, float ve)
    {
        // Zero input only writes zero Hr and Ve, so the walk blend returns to idle without moving.
        if(hr==0&&ve==0)
        {
            animationCtr.PlayAnimation("Hr", hr);
            animationCtr.PlayAnimation("Ve", ve);
            return;
        }

        Vector3 dirction = new Vector3(hr, 0, ve).normalized;
        transform.Translate(dirction * character.curSpeed * Time.deltaTime);

        animationCtr.PlayAnimation("Hr", hr);
        animationCtr.PlayAnimation("Ve", ve);
    }

    public void Run(float hr,float ve)
    {
        Vector3 dirction = new Vector3(hr, 0, ve).normalized;
        transform.Translate(dirction * character.curSpeed * Time.deltaTime);
        animationCtr.PlayAnimation("Run");
    }

    public void UnRun()
    {
        animationCtr.UnPlayAnimation("Run");
    }

    public void Squat()
    {
        animationCtr.PlayAnimation("Squat");
    }

    public void UnSquat()
    {
        animationCtr.UnPlayAnimation("Squat");
    }

    public void RotateHr(Vector2 vector)
    {
        // Yaw in world space at 10 degrees per second per unit of input x.
        transform.Rotate(Vector3.up * vector.x * 10 * Time.deltaTime, Space.World);
    }

    public void LookVe(float ve)
    {
        animationCtr.PlayAnimation("LookVe",ve);
    }
}
