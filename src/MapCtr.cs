/*
 * Switches the minimap between a small and an expanded panel by reparenting the single Map object
 * and toggling which button is visible. Start begins in the small state, with the expanded panel
 * and the reduce button hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCtr : MonoBehaviour
{
    private Button expandBt;
    private Button reduceBt;

    private Transform litMap;
    private Transform bigMap;
    Transform map;
    // Start is called before the first frame update
    void Start()
    {
        expandBt = transform.Find("ExpandMapBt").GetComponent<Button>();
        reduceBt = transform.Find("ReduceMapBt").GetComponent<Button>();
        litMap = transform.Find("MapPanel");
        bigMap = transform.Find("ExpandMapPanel");
        // map is found under MapPanel only here and is then kept by reference through reparenting.
        // This is why LmapNumber searches both panel paths.
        map = transform.Find("MapPanel/Map");

        reduceBt.gameObject.SetActive(false);
        bigMap.gameObject.SetActive(false);
        expandBt.onClick.AddListener(OnClickExpandBt);
        reduceBt.onClick.AddListener(OnClickReduceBt);
    }

    public void OnClickExpandBt()
    {
        map.SetParent(bigMap);
        expandBt.gameObject.SetActive(false);
        reduceBt.gameObject.SetActive(true);
        bigMap.gameObject.SetActive(true);
    }
    public void OnClickReduceBt()
    {
        map.SetParent(litMap);
        reduceBt.gameObject.SetActive(false);
        expandBt.gameObject.SetActive(true);
        bigMap.gameObject.SetActive(false);
    }
}
