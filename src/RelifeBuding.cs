/*
 * Subscribes to the static RelifeEvent while alive. Each raise takes a revive effect from the
 * object pool at a fixed spot and returns it to the pool after 2 seconds. OnDestroy unsubscribes
 * so the static delegate keeps no destroyed instance.
 */
using UnityEngine;

public class RelifeBuding : MonoBehaviour
{

    public delegate void RelifeDel();
    public static RelifeDel RelifeEvent;

    GameObject relifeFxPr;
    // Start is called before the first frame update
    void Start()
    {
        relifeFxPr = ResourceFactory<GameObject>.LoadResource("FX_Relife");
        RelifeEvent += SetRelifeFx;
    }

    public void SetRelifeFx()
    {
        GameObject fx = MonoSingleton<GameObjectPool>.instance.CreatObject("relife", relifeFxPr,new Vector3(-42,0,-107),Quaternion.identity);
        MonoSingleton<GameObjectPool>.instance.CollectObject(fx, 2f);
    }

    private void OnDestroy()
    {
        RelifeEvent -= SetRelifeFx;
    }
}
