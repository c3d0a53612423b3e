/*
 * Reconnect prompt on the Tip layer: the button calls NetManager.ReConnect and shows a spinner,
 * and a MsgReConnect message closes the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NetTipPanel:BasePanel
{

    private Button reConnectBt;
    private Transform progresImage;
    public override void OnInit()
    {
        skinName = "Panel_NetTipPanel";
        layer = PanelManager.Layer.Tip;
    }

    public override void OnShow(params object[] pare)
    {
        progresImage = skin.transform.Find("ProgresImage");
        reConnectBt = skin.transform.Find("Button").GetComponent<Button>();
        reConnectBt.onClick.AddListener(OnClickReButton);
        progresImage.gameObject.SetActive(false);
        // Paired with the removal in OnClose.
        NetManager.AddMsgListener("MsgReConnect", OnConnectSucc);
    }

    private void OnConnectSucc(MsgBase msgBase)
    {
        Close();
    }

    private void OnClickReButton()
    {
        NetManager.ReConnect();
        StartCoroutine(WaitConnect());

    }

    private IEnumerator WaitConnect()
    {
        float timer = 0;
        reConnectBt.gameObject.SetActive(false);
        progresImage.gameObject.SetActive(true);
        // Spins 1 degree per frame for at most 5 seconds or until connected, then restores the
        // button for another try; the panel itself closes only on MsgReConnect.
        while (timer<5&&!NetManager.IsConnected( ))
        {
            timer += Time.deltaTime;
            progresImage.Rotate(0, 0, 1);
            yield return null;
        }
        reConnectBt.gameObject.SetActive(true);
        progresImage.gameObject.SetActive(false);
    }

    public override void OnClose()
    {
        NetManager.RemoveMsgListener("MsgReConnect", OnConnectSucc);
    }
}
