/*
 * Button handler that shows or hides this object's first child.
 */
using UnityEngine;

public class TipBt : MonoBehaviour
{
    public void ShowOrHideText()
    {
        GameObject text = transform.GetChild(0).gameObject;
        text.SetActive(!text.activeSelf);
    }
}
