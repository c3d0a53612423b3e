using UnityEngine;
using UnityEngine.UI;

public class SquatButton : MonoBehaviour
{
    public delegate void SquatDele();
    /// <summary>
    /// Static delegate: subscribers must unsubscribe, or destroyed objects stay in it.
    /// </summary>
    public static SquatDele squatEvent;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (squatEvent != null)
        {
            squatEvent();
        }
    }
}
