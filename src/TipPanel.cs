/*
 * Message popup on the Tip layer; the OK button plays a sound and closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipPanel:BasePanel
{
    Text tipText;
    Button okBtn;
    public override void OnInit()
    {
         skinName = "Panel_TipPanel";
         layer = PanelManager.Layer.Tip;
    }

    public override void OnShow(params object[] pare)
    {
        soundPlayer.PlayAudio("Sound_Tip");
        tipText = skin.transform.Find("TipText").GetComponent<Text>();
        okBtn = skin.transform.Find("Button").GetComponent<Button>();
        skin.transform.localScale = Vector3.one;
        skin.transform.localPosition = Vector3.zero;
        okBtn.onClick.AddListener(OnOkClick);

        // The text is set only when exactly one argument is passed, as in Open<TipPanel>("..."); a
        // tip requested while one is already open is dropped by PanelManager.Open.
        if (pare.Length==1)
        {
            tipText.text = (string) pare[0];
        }
    }

    public override void OnClose()
    {
        
    }
    void OnOkClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        Close();
    }
}
