using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 视角旋转区域: a drag on it turns the view by the drag's delta.
/// </summary>
public class TouchAear : MonoBehaviour, IDragHandler
{
    public delegate void TouchDele(Vector2 delta);
    public static TouchDele touchEvent;

    public void OnDrag(PointerEventData eventData)
    {
        if (touchEvent != null)
        {
            touchEvent(eventData.delta);
        }
    }
}
