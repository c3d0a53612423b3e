/*
 * Spreads a crosshair's child parts outward and pulls them back to rest. Awake records each
 * child's local position and stores the instance in a static field. The static expand and back
 * calls act on that stored instance and do nothing until one exists. Each expand adds spreadStep,
 * clamped to 0..maxSpread, and back resets the spread to zero.
 */
using UnityEngine;

/// <summary>
/// 准星: its child parts spread outward while moving or firing and draw back to rest otherwise;
/// it hides while aiming.
/// </summary>
public class CenterPoint : MonoBehaviour
{
    private static CenterPoint centerPoint;
    public float maxSpread = 30f;
    public float spreadStep = 2f;
    private float spread;
    private Transform[] parts;
    private Vector3[] restPositions;

    void Awake()
    {
        centerPoint = this;
        parts = new Transform[transform.childCount];
        restPositions = new Vector3[transform.childCount];
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = transform.GetChild(i);
            restPositions[i] = parts[i].localPosition;
        }
    }

    public static void expand()
    {
        if (centerPoint == null)
            return;
        centerPoint.SetSpread(centerPoint.spread + centerPoint.spreadStep);
    }

    public static void back()
    {
        if (centerPoint == null)
            return;
        centerPoint.SetSpread(0);
    }

    private void SetSpread(float value)
    {
        spread = Mathf.Clamp(value, 0, maxSpread);
        for (int i = 0; i < parts.Length; i++)
        {
            // Each part moves spread units along its own rest direction: a part resting at
            // (0,10,0) with spread 4 goes to (0,14,0). A part resting at the origin has a zero
            // direction and stays put.
            parts[i].localPosition = restPositions[i] + restPositions[i].normalized * spread;
        }
    }

    public void Hide()
    {
        for (int i = 0; i < parts.Length; i++)
            parts[i].gameObject.SetActive(false);
    }

    public void Show()
    {
        for (int i = 0; i < parts.Length; i++)
            parts[i].gameObject.SetActive(true);
    }
}
