/*
 * An end-of-battle results panel. OnShow reads the result from pare[0], where 1 is a win, sets the
 * tip text and sound, and reports a passed map on a win. It then clears the four score slots, adds
 * one row per BattleManager character and sends this player's coin reward. Rows and reward use the
 * same formula. The two buttons both return to MainScene, and one of them also rejoins the room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : BasePanel
{

    private GameObject chearItem;
    private Button reRoomBt;
    private Button reMenuBt;
    private Transform[] index = new Transform[4];
    private int result;
    private Text tipText;

    public override void OnInit()
    {
        skinName = "Panel_Result";
        layer = PanelManager.Layer.Tip;
    }    

    public override void OnShow(params object[] pare)
    {
        result = (int)pare[0];
        chearItem = skin.transform.Find("BgImage/Chear").gameObject;
        for (int i = 0; i < index.Length; i++)
        {
            index[i] = skin.transform.Find("BgImage/Score/Index" + i);
        }
        reRoomBt = skin.transform.Find("BgImage/ReRoom").GetComponent<Button>();
        reMenuBt = skin.transform.Find("BgImage/ReMenu").GetComponent<Button>();
        tipText= skin.transform.Find("BgImage/TipText").GetComponent<Text>();

        if (result!=1)
        {
            soundPlayer.PlayAudio("Sound_Fail");
            tipText.text = "失败了，再接再厉吧";
            chearItem.SetActive(false);
           
        }
        else
        {
            tipText.text = "你和你的队友们取得了胜利";
            NetManager.Send(new MsgPassMap { mapId=BattleManager.mapIndex});
        }

        reRoomBt.onClick.AddListener(OnClickReRoomBt);
        reMenuBt.onClick.AddListener(OnClickReMenuBt);

        // Clears any existing first child of each slot before the new rows are added.
        for (int i = 0; i < index.Length; i++)
        {
            if (index[i].childCount>0)
            {
                Destroy(index[i].GetChild(0).gameObject);
            }
        }

        foreach (BaseCharacter item in BattleManager.characters.Values)
        {
            GenerateScorInfo(item);
        }

        ScorInfo scorInfo = BattleManager.scorInfos[GameMain.Instance.id];
        // Uses integer division. 5 kills on a win give 5/2 + 1*10 = 12 coins, and 5 kills with
        // result 0 give 2.
        int coin = scorInfo.killNumber/2 + result * 10;
        NetManager.Send(new MsgAddCoin() { number = coin });
    }

    public void GenerateScorInfo(BaseCharacter character)
    {
        GameObject scorInfoObj = GameObject.Instantiate(ResourceFactory< GameObject> .LoadResource("Scor_ScorInfo"));
        // character.index is 1-based and selects Index0 to Index3, so it must be 1 to 4.
        scorInfoObj.transform.SetParent(index[character.index - 1]);
        scorInfoObj.transform.localPosition = Vector3.zero;
        scorInfoObj.transform.localScale = Vector3.one;
        Text name = scorInfoObj.transform.Find("Name").GetComponent<Text>();
        Text kill= scorInfoObj.transform.Find("Kill").GetComponent<Text>();
        Text coin = scorInfoObj.transform.Find("Coin/Text").GetComponent<Text>();
        ScorInfo scorInfo = BattleManager.scorInfos[character.id];
        name.text = character.playerName;
        kill.text = scorInfo.killNumber.ToString();
        coin.text= (scorInfo.killNumber/2+result*10).ToString();
     

    }

    public void OnClickReRoomBt()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // ReRoomEvent runs after MainScene loads. It receives the MsgReRoom passed here, sends it
        // followed by MsgGetDate, then unsubscribes.
        GameMain.Instance.lodeFinshTodo += GameMain.Instance.ReRoomEvent;
        MsgReRoom mag = new MsgReRoom
        {
            
       
        };
        GameMain.Instance.LodeScene("MainScene", mag);
        

        
    }
    public void OnClickReMenuBt()
    {
        soundPlayer.PlayAudio("Sound_Bt");

        NetManager.Send(new MsgLeaveRoom { });
        GameMain.Instance.LodeScene("MainScene");
    
    }

    public override void OnClose()
    {
        
    }
}
