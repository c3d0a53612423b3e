/*
 * Drives the Animator that Start takes from the sibling BaseCharacter, turning bool parameters on
 * and off and setting float parameters by name.
 */
using UnityEngine;
public class AnimationCtr : MonoBehaviour
{
    Animator animator;
    private void Start()
    {
        animator = GetComponent<BaseCharacter>().animator;
    }
    public void PlayAnimation(string pram)
    {
        animator.SetBool(pram,true);
        idel = pram;
    }
    public void PlayAnimation(string pram,float valu) {
        animator.SetFloat(pram, valu);
    }
    public void UnPlayAnimation(string pram) {
        animator.SetBool(pram,false);
    }
    private string idel="";
}
