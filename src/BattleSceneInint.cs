using UnityEngine;

public class BattleSceneInint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        PanelManager.Init();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs the enemy network sync every frame from this scene object.
        BattleManager.SyncEnmysUpdate();
        if (Input.GetKeyDown(KeyCode.P))
        {
            PanelManager.Open<ResultPanel>();
        }
    }
}
