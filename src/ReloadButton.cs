using UnityEngine;
using UnityEngine.UI;

public class ReloadButton : MonoBehaviour
{
    public delegate void ReloadDele();
    public static ReloadDele reloadEvent;

    void Start()
    {
        // Listeners go on the static reloadEvent, which outlives any scene.
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (reloadEvent != null)
        {
            reloadEvent();
        }
    }
}
