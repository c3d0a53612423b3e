/*
 * Turns a click on this object's Button into a call of every handler subscribed to the static
 * jumpEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpButton : MonoBehaviour
{
    public delegate void JumpDele();
    public static JumpDele jumpEvent;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (jumpEvent != null)
        {
            jumpEvent();
        }
    }
}
