using UnityEngine;

public class HpBuding : MonoBehaviour
{
    // Start is called before the first frame update
    Animation hpAnimation;
    void Start()
    {
        hpAnimation = transform.GetComponent<Animation>();
        // The healing-point animation starts once on load.
        hpAnimation.Play();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
