/*
 * Same marker for other players, but its Update leaves the map unscrolled, so only the local
 * marker centres it.
 */
using UnityEngine;

public class LmapNumberSync : LmapNumber
{
    void Start()
    {
        base.Start();
    }

    void Update()
    {
        transform.localPosition = new Vector3(target.position.x * offset, target.position.z 
            * offset, 0);
        transform.localEulerAngles = new Vector3(0, 0, -target.eulerAngles.y);
        number.eulerAngles = Vector3.zero;
    }
}
