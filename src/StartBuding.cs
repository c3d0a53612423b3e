/*
 * Plays the start animation from whichever comes first: a raise of the static startEvent, the L
 * key, or an 8 second timeout in InIitPlay. PlayeStartAnimation sets the Start bool and
 * unsubscribes itself. The coroutine stops waiting early once Start is set.
 */
using System.Collections;
using UnityEngine;


public class StartBuding : MonoBehaviour
{
    public delegate void StaryDle();
    public static StaryDle startEvent;

    public Animator animator;

    /// <summary>
    /// Subscribing in Awake readies the handler before the Start of any object loaded with it can
    /// raise the event.
    /// </summary>
    private void Awake()
    {
        animator = transform.GetComponent<Animator>();
        startEvent += PlayeStartAnimation;
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(InIitPlay());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            PlayeStartAnimation();
        }
    }

    public void PlayeStartAnimation()
    {
        animator.SetBool("Start", true);
        startEvent -= PlayeStartAnimation;
    }

    private void OnDestroy()
    {
        startEvent -= PlayeStartAnimation;
    }

    public IEnumerator InIitPlay()
    {
        float timer = 0;
        float maxtime = 8;
        while (timer < maxtime)
        {
            timer += Time.deltaTime;

            if(animator.GetBool("Start"))
            {
                break;
            }

            yield return null;
        }
        PlayeStartAnimation();
    }
}
