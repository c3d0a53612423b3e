using UnityEngine;

public class TipBt : MonoBehaviour
{
    public void ShowOrHideText()
    {
        GameObject gameObject = transform.GetChild(0).gameObject;
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
