/*
 * Sets up the panel system, opens the main panel, then asks the server for coin data and owned
 * goods.
 */
using UnityEngine;

public class MainSceneInit : MonoBehaviour
{

    private void Start()
    {
        PanelManager.Init();
        PanelManager.Open<MainPanel>();
        NetManager.Send(new MsgGetDate());
        NetManager.Send(new MsgGetMyGoods());
    }
}
