/*
 * Loading-screen component: Start reads the character and weapon config files and plays the load
 * sound, and each frame copies GameMain's async progress into the bar's fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Load : MonoBehaviour {

    private Image proBarImage;
    private SoundPlayer player;
    // Use this for initialization
    void Start()
    {
        ConfigFileManager.ReadFile("Config_Character");
        ConfigFileManager.ReadFile("Config_WepenConfig");
        proBarImage = transform.Find("ProBarImage").GetComponent<Image>();
        player = gameObject.AddComponent<SoundPlayer>();
        player.Init();
        player.PlayAudio("Sound_Load");
    }

    // Update is called once per frame
    void Update () {
        proBarImage.fillAmount = GameMain.Instance.async.progress;
	}
}
