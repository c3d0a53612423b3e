/*
 * Runs the shop screen. On show it registers the network handlers, then asks the server for the
 * goods list and the coin balance. The goods reply rebuilds the item list and records each price
 * by name. Clicking an item shows its stats from the character config. Clicking buy checks coins
 * and ownership locally before sending the purchase request, and a successful purchase marks the
 * character as owned. OnClose removes the handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : BasePanel
{
    /// <summary>
    /// Price per good name, used by OnBuyBtClick. Existing keys are never updated, so the first
    /// price seen for a name is kept across refreshes.
    /// </summary>
    public Dictionary<string, int> goodsDic = new Dictionary<string, int>();

    /// <summary>
    /// 金币数量
    /// </summary>
    private Text coinText;
    //按钮
    //关闭按钮
    private Button closeBt;
    //商品实例对象
    private GameObject contentItem;
    private Transform content;

    private Text nameText;
    private Text speedText;
    private Text lifeText;

    private Image characterImage;

    public override void OnInit()
    {
        skinName = "Panel_Shop";
        layer = PanelManager.Layer.Panel;
    }

    public override void OnShow(params object[] pare)
    {
        //寻找组件
        //金币数量
        coinText = skin.transform.Find("Gold/GodText").GetComponent<Text>();
        //按钮
        //关闭按钮
        closeBt = skin.transform.Find("CloseBt").GetComponent<Button>();
        //商品实例对象
        contentItem = skin.transform.Find("ContentIte").gameObject;
        // The template stays hidden so that only its clones appear in the list.
        contentItem.SetActive(false);
        content = skin.transform.Find("Scroll View/Viewport/Content");

        Transform infoPanel = skin.transform.Find("InfoPanel");
        nameText = infoPanel.Find("NameText").GetComponent<Text>();
        speedText = infoPanel.Find("SpeedText").GetComponent<Text>();
        lifeText = infoPanel.Find("LifeText").GetComponent<Text>();
        characterImage = infoPanel.Find("Image").GetComponent<Image>();
        // The preview image stays hidden until an item is clicked.
        characterImage.gameObject.SetActive(false);

        closeBt.onClick.AddListener(OnCloseBtClick);

        // Handlers are registered before the requests below, so their replies are handled.
        NetManager.AddMsgListener("MsgGetShopDate", OnMsgGetShopDate);
        NetManager.AddMsgListener("MsgGetDate", OnMsgGetDate);
        NetManager.AddMsgListener("MsgBuyGoods", OnMsgBuyGoods);
        
        NetManager.Send(new MsgGetShopDate {isManager=false });
        //获取金币
        NetManager.Send(new MsgGetDate());
    }
    /// <summary>
    /// 购买商品返回的消息
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgBuyGoods(MsgBase msgBase)
    {
        MsgBuyGoods msg=(MsgBuyGoods)msgBase;
        //返回1为购买失败
        if(msg.result==1)
        {
            PanelManager.Open<TipPanel>("购买失败");
            return;
        }
        //加入角色到已拥有角色
        GameMain.Instance.owenedCharacter.Add(msg.goodsName,true);
    }
    /// <summary>
    /// 获取金币数量
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgGetDate(MsgBase msgBase)
    {
        MsgGetDate msg = (MsgGetDate)msgBase;
        // The balance is also cached in GameMain, where OnBuyBtClick compares it with the price.
        coinText.text = msg.coin.ToString();
        GameMain.Instance.coin = msg.coin;
    }
    /// <summary>
    /// 获取商店中的商品
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgGetShopDate(MsgBase msgBase)
    {
        MsgGetShopDate msg=(MsgGetShopDate)msgBase;
        //重新获取商品 销毁所有已生成的item
        for(int i=content.childCount-1;i>=0;i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        // With a null goods list, the shop stays empty.
        if(msg.gooldsInfos==null)
        {
            Debug.Log("No Goods");
            return;
        }
        //生成商品
        for(int i=0;i< msg.gooldsInfos.Length;i++)
        {
            GenerateGoods(msg.gooldsInfos[i]);
            if(!goodsDic.ContainsKey(msg.gooldsInfos[i].goodName))
            {
                goodsDic.Add(msg.gooldsInfos[i].goodName, msg.gooldsInfos[i].price);
            }
        }
    }
    /// <summary>
    /// 生成商品
    /// </summary>
    /// <param name="goodsInfo"></param>
    private void GenerateGoods(GoodsInfo goodsInfo)
    {
        GameObject item = Instantiate(contentItem);
        item.transform.SetParent(content);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        // Each item's object is named after its good.
        item.name = goodsInfo.goodName;
        item.SetActive(true);
        Transform parent = item.transform;
        Button goodBt= parent.Find("Character").GetComponent<Button>();
        Button buyBt= parent.Find("BuyBt").GetComponent<Button>();
        Image image = parent.Find("Character").GetComponent<Image>();
        Text text = parent.Find("BuyBt/Text").GetComponent<Text>();
        
        // The list uses the sprite named "CharImage_" plus the name plus "G". The info panel uses
        // the one without "G".
        image.sprite = ResourceFactory<Sprite>.LoadResource("CharImage_" +goodsInfo.goodName + "G");
        // The buy label shows that the character is owned, or shows its price.
        if(GameMain.Instance.owenedCharacter.ContainsKey(goodsInfo.goodName))
        {
            text.text = "已拥有";
        }
        else
        {
            text.text = "买 ¥" + goodsInfo.price.ToString();
        }
        buyBt.onClick.AddListener(() => OnBuyBtClick(goodsInfo.goodName));
        goodBt.onClick.AddListener(() => OnGoodBtClick(goodsInfo.goodName));
    }
    /// <summary>
    /// 商品被点击
    /// </summary>
    /// <param name="goodName"></param>
    private void OnGoodBtClick(string goodName)
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // Stats come from the config entry "Character_" plus the good name. Its "name", "speed"
        // and "life" strings are copied straight into the info panel.
        Dictionary<string, string> configs = ConfigFileManager.configDic["Character_" + goodName];
        
            nameText.text = configs["name"];
            speedText.text = configs["speed"];
            lifeText.text = configs["life"];
            characterImage.sprite = ResourceFactory<Sprite>.LoadResource("CharImage_"+goodName);
            characterImage.gameObject.SetActive(true);
        
    }
    /// <summary>
    /// 购买按钮被点击
    /// </summary>
    /// <param name="goodName"></param>
    private void OnBuyBtClick(string goodName)
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // The coin check runs before the ownership check. With 50 coins and a price of 100, the
        // shortage tip appears even for a character already owned.
        if(GameMain.Instance.coin<goodsDic[goodName])
        {
            PanelManager.Open<TipPanel>("金币不足！");
            return;
        }
        if(GameMain.Instance.owenedCharacter.ContainsKey(goodName))
        {
            return;
        }
        NetManager.Send(new MsgBuyGoods() { goodsName=goodName});
    }
    /// <summary>
    /// 关闭按钮被点击
    /// </summary>
    private void OnCloseBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        soundPlayer.PlayAudio("Sound_Bt");
        Close();
    }
    /// <summary>
    /// Removes the handlers registered in OnShow.
    /// </summary>
    public override void OnClose()
    {
        NetManager.RemoveMsgListener("MsgGetShopDate", OnMsgGetShopDate);
        NetManager.RemoveMsgListener("MsgGetDate", OnMsgGetDate);
        NetManager.RemoveMsgListener("MsgBuyGoods", OnMsgBuyGoods);
    }
}
