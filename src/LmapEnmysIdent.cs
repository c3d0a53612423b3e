using UnityEngine;
using UnityEngine.UI;

public class LmapEnmysIdent : MonoBehaviour
{
    public Transform target;

    float offset;
    // Start is called before the first frame update
    void Start()
    {
        // World units are scaled by 2.6 into map pixels, so a world x of 10 lands at 26 on the
        // map.
        offset = 2.6f;
        Transform parent = (GameObject.Find("Root/Canvas/Panel/MapPanel/Map") ?? GameObject.Find("Root/Canvas/Panel/ExpandMapPanel/Map")).transform;
        transform.SetParent(parent);
        transform.localScale = new Vector3(2.5f, 2.5f, 1);
    }

    // Update is called once per frame
    void Update()
    {
        // World x and z map to the map's x and y; height is ignored.
        transform.localPosition = new Vector3(target.position.x * offset, target.position.z * offset, 0);
    }
}
