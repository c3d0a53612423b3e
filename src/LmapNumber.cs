/*
 * Draws a player's minimap marker at world x and z times 2.6, turned to the player's heading, and
 * scrolls the map so the marker stays centred.
 */
using UnityEngine;

public class LmapNumber : MonoBehaviour
{
    protected Transform number;
    private Transform parent;
    public Transform target;
    protected float offset;

    public void Start()
    {
        offset = 2.6f;
        parent = (GameObject.Find("Root/Canvas/Panel/MapPanel/Map") ?? GameObject.Find("Root/Canvas/Panel/ExpandMapPanel/Map")).transform;
        number = transform.Find("Number");
        transform.SetParent(parent);
        transform.localScale = new Vector3(2.5f, 2.5f, 1);
    }

    public void Update()
    {
        transform.localPosition = new Vector3(target.position.x * offset, target.position.z 
            * offset, 0);
        transform.localEulerAngles = new Vector3(0, 0, -target.eulerAngles.y);
        // Resetting the child's world rotation keeps the number upright while the marker itself
        // turns.
        number.eulerAngles = Vector3.zero;
        transform.parent.localPosition = -transform.localPosition;
    }
}
