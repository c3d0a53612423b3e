using UnityEngine;



public class NewBehaviourScript : MonoBehaviour
{
    CtrlCharacter player;

    private void Awake()
    {
        //加载
        ConfigFileManager.ReadFile("Config_WepenConfig");
        ConfigFileManager.ReadFile("Config_Character");

        GameObject playd = new GameObject("Player");
        player = playd.AddComponent<CtrlCharacter>();
        player.Inint("Character_RichMale");

        GameObject wepenObj = new GameObject("gun");
        BaseWepen wepen = wepenObj.AddComponent<BaseWepen>();
        wepen.Inint("Wepen_D");
        player.BindWepen(wepenObj);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.G))
        {
            // i is a field that starts at 0, so G creates gun0, gun1 and so on. These guns are
            // never bound to the player.
            GameObject wepenObj = new GameObject("gun"+i);
            BaseWepen wepen = wepenObj.AddComponent<BaseWepen>();
            wepen.Inint("Wepen_D");
            i++;
        }
    }
    int i;
}
