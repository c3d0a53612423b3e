/*
 * An exit confirmation panel on the tip layer. OnShow wires the skin's YesBt and NoBt buttons. No
 * plays a click sound and closes the panel. Yes plays the sound, closes the network connection and
 * quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitTipPanel : BasePanel
{
    private Button yesBt;
    private Button noBt;


    public override void OnInit()
    {
        skinName = "Panel_ExitGmTip";
     layer = PanelManager.Layer.Tip;
    }    

    public override void OnShow(params object[] pare)
    {
        yesBt = skin.transform.Find("YesBt").GetComponent<Button>();
        noBt = skin.transform.Find("NoBt").GetComponent<Button>();

        yesBt.onClick.AddListener(OnYesClick);
        noBt.onClick.AddListener(OnNoClick);
    }

    private void OnNoClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
       
        Close();
    }

    private void OnYesClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");

        NetManager.Close();
        Application.Quit();
    }

    public override void OnClose()
    {
       
    }
}
