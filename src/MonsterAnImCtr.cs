/*
 * Plays one bool animation parameter at a time, turning off the previously played one first.
 */
using UnityEngine;
public class MonsterAnImCtr : MonoBehaviour
{
    private Animator animator;
    string idel;
    private void Start()
    {
        animator = GetComponent<Animator>();
    }
    public void PlayeAnimation(string pram)
    {
        if (idel != null)
        {
            animator.SetBool(idel, false);
        }
        animator.SetBool(pram,true);
        idel = pram;
    }
}
