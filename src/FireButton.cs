/*
 * Reports a pointer press on this object to fireEvent subscribers as true and the matching release
 * as false, so listeners can track whether it is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void FireDele(bool down);
    public static FireDele fireEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (fireEvent != null)
        {
            fireEvent(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (fireEvent != null)
        {
            fireEvent(false);
        }
    }
}
