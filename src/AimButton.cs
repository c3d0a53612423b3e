/*
 * Turns a click on this object's Button into a call of every handler subscribed to the static
 * aimEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimButton : MonoBehaviour
{
    public delegate void AimDele();
    public static AimDele aimEvent;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (aimEvent != null)
        {
            aimEvent();
        }
    }
}
