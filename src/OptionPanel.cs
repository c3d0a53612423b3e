/*
 * Shows the options panel with a music toggle, an exit-game button and a close button. The music
 * setting lives in PlayerPrefs under "music", where 0 means on and any other value means off.
 * SetImage mirrors that setting in the icons and in GameMain.isPlayAudioAllowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionPanel : BasePanel
{

    private Transform musicOn;
    private Transform musicOff;
    private Button musicBt;
    private Button exitBt;
    private Button closeBt;
    public override void OnInit()
    {
        skinName = "Panel_Option";
        layer = PanelManager.Layer.Panel;
    }

    public override void OnShow(params object[] pare)
    {
        Transform muTform = skin.transform.Find("Music");
        musicOn = muTform.Find("MusicOn");
        musicOff = muTform.Find("MusicOff");
        musicBt = muTform.Find("MusicBt").GetComponent<Button>();
        exitBt = skin.transform.Find("ExitGameBt").GetComponent<Button>();
        closeBt = skin.transform.Find("CloseBt").GetComponent<Button>();
        //注册
        musicBt.onClick.AddListener(OnMusicBtClick);
        exitBt.onClick.AddListener(OnExitBtClick);
        closeBt.onClick.AddListener(OnCloseBtClick); 
       
        // A missing key defaults to 0, so music starts on for a new player.
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetInt("music",0);
        }
        SetImage(PlayerPrefs.GetInt("music") == 0);
    }
    //按钮点击事件
    #region 按钮点击事件
    /// <summary>
    /// 点击关闭
    /// </summary>
    private void OnCloseBtClick()
    {
        //退出
        soundPlayer.PlayAudio("Sound_Bt");
        Close();
    }

    private void OnExitBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        PanelManager.Open<ExitTipPanel>();
    }
    /// <summary>
    /// 点击音乐
    /// </summary>
    private void OnMusicBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // Flips 0 to 1 and any other value to 0, then refreshes the icons from the stored value.
        if(PlayerPrefs.GetInt("music") == 0)
        {
            PlayerPrefs.SetInt("music", 1);
        }
        else
        {
            PlayerPrefs.SetInt("music", 0);
        }
        SetImage(PlayerPrefs.GetInt("music") == 0);
    }
    #endregion

    public override void OnClose()
    {
        
    }

    /// <summary>
    /// True shows the on icon and the button's first child and allows audio; false shows the off
    /// icon and turns audio off.
    /// </summary>
    public void SetImage(bool value)
    {
        musicOn.gameObject.SetActive(value);
        musicOff.gameObject.SetActive(!value);
        musicBt.transform.GetChild(0).gameObject.SetActive(value);
        GameMain.Instance.isPlayAudioAllowed = value;
    }
}
