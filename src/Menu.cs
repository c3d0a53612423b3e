/*
 * Drives the in-battle menu. The settings button opens it and continue closes it. Leave opens a
 * confirm panel: yes sends a leave-room message and loads the main scene, and no closes both
 * panels. Each action plays its own sound through soundPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    Button button;
    Transform menuPanel;
    Button cotionuBt;
    Button exitBt;
    Transform tipPanel;

    Button okBt;
    Button canceBt;
    [SerializeField]
    SoundPlayer soundPlayer;

    // Start is called before the first frame update
    void Start()
    {
        button = transform.Find("UiIcon/SetBt").GetComponent<Button>();
        menuPanel = transform.Find("MenuPanel");

        cotionuBt = menuPanel.Find("BgImage/RtBt").GetComponent<Button>();
        exitBt = menuPanel.Find("BgImage/LeveBt").GetComponent<Button>();
        tipPanel = menuPanel.Find("BgImage/TipPanel");

        okBt = tipPanel.Find("YesBt").GetComponent<Button>();
        canceBt = tipPanel.Find("NoBt").GetComponent<Button>();

        button.onClick.AddListener(OpenMenu);
        cotionuBt.onClick.AddListener(CloseMenu);
        exitBt.onClick.AddListener(OpenTipPanel);

        okBt.onClick.AddListener(ExitBatte);
        canceBt.onClick.AddListener(ClosAllPanel);
    }

    public void OpenMenu()
    {
        menuPanel.gameObject.SetActive(true);

        // The other handlers use soundPlayer without this check, so it must be set in the
        // inspector or by an earlier OpenMenu.
        if (soundPlayer == null)
        {
            soundPlayer = GetComponentInParent<SoundPlayer>();
        }
        soundPlayer.PlayAudio("Sound_Set");
    }

    public void CloseMenu()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        menuPanel.gameObject.SetActive(false);
    }

    public void OpenTipPanel()
    {
        soundPlayer.PlayAudio("Sound_Tip");
        tipPanel.gameObject.SetActive(true);
    }

    public void ExitBatte()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // The leave message is sent before the scene load starts.
        NetManager.Send(new MsgLeaveRoom());
        GameMain.Instance.LodeScene("MainScene");
    }

    public void ClosAllPanel()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        tipPanel.gameObject.SetActive(false);
        menuPanel.gameObject.SetActive(false);
    }
}
