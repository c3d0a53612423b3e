using System.Collections.Generic;
using UnityEngine;

public class MapWeoenPos : MonoBehaviour
{
    public List<Transform> wepenPosEdi = new List<Transform>();
    public List<Vector3> mapWepenPos = new List<Vector3>();

    public void Init()
    {
        // Iterates backwards so RemoveAt does not shift entries still to be read; mapWepenPos must
        // already have at least as many slots.
        for (int i = wepenPosEdi.Count; i > 0; i--)
        {
            mapWepenPos[i - 1] = wepenPosEdi[i - 1].position;
            Destroy(wepenPosEdi[i - 1].gameObject);
            wepenPosEdi.RemoveAt(i - 1);
        }
    }
}
