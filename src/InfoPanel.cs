/*
 * Shows the player's profile panel with name and avatar, and lets the player ask the server for a
 * new name or a new avatar. OnShow looks up the child controls, hides the rename and avatar
 * sub-panels, fills in the current name and image from GameMain, and registers button and network
 * listeners. Button handlers only send requests. The stored state in GameMain, this panel and the
 * MainPanel changes only when the matching reply message arrives. The avatar picker keeps the
 * clicked entry's name in courHedImageName until the confirm button sends it, and OnClose removes
 * the two network listeners that OnShow added.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel : BasePanel
{
    //控件
    private Button headBt;
    private Text nameText;
    private Button changeNameBt;
    private Button exitBt;
    //修改名字
    private Transform reNaPanel;
    private InputField nameInput;
    private Button okBt;
    private Button reExitBt;
    //修改头像
    private Transform headPanel;
    private Transform imageContent;
    private GameObject headImGob;
    private Transform farm;
    private Button imgOkBt;
    /// <summary>
    /// Name of the avatar picked in the list but not yet confirmed; empty means nothing is picked,
    /// and closing the picker clears it again.
    /// </summary>
    private string courHedImageName = "";
    //储存选择的头像string
    public override void OnInit()
    {
        skinName = "Panel_Info";
        layer = PanelManager.Layer.Panel;
    }

    public override void OnShow(params object[] pare)
    {
        soundPlayer.PlayAudio("Sound_Page");
        headBt = skin.transform.Find("HeadBt").GetComponent<Button>();
        nameText = skin.transform.Find("NameText").GetComponent<Text>();
        changeNameBt = skin.transform.Find("ChangeNameBt").GetComponent<Button>();
        exitBt = skin.transform.Find("ExitBt").GetComponent<Button>();
        //修改名字
        reNaPanel = skin.transform.Find("ReNamePanel");
        // Both sub-panels start hidden each time the panel is shown; their own buttons open and
        // close them.
        reNaPanel.gameObject.SetActive(false);
        nameInput = reNaPanel.Find("NameInput").GetComponent<InputField>();
        okBt = reNaPanel.Find("OkBt").GetComponent<Button>();
        reExitBt = reNaPanel.Find("ExitBt").GetComponent<Button>();
        //修改头像
        headPanel = skin.transform.Find("HeadImagePanel");
        headPanel.gameObject.SetActive(false);
        imageContent = headPanel.Find("Scroll View/Viewport/Content");
        // Hidden template that GenerateHeadBt clones once for each avatar entry.
        headImGob = headPanel.Find("HeadBt").gameObject;
        headImGob.SetActive(false);
        // Highlight frame that OnHeadItemClick moves onto the selected entry; it stays hidden
        // until a pick is made.
        farm = headPanel.Find("Farm");
        farm.gameObject.SetActive(false);
        imgOkBt = headPanel.Find("OkBt").GetComponent<Button>();
        //初始化画面
        nameText.text = GameMain.Instance.playerName;
        headBt.GetComponent<Image>().sprite = ResourceFactory<Sprite>.LoadResource(GameMain.Instance.playerImage);
        //监测代码注册
        headBt.onClick.AddListener(OnHeadBtClick);
        changeNameBt.onClick.AddListener(OnCgNaBtClick);
        exitBt.onClick.AddListener(OnExitBtClick);
        okBt.onClick.AddListener(OnOkBtClick);
        reExitBt.onClick.AddListener(OnReExitBtClick);
        imgOkBt.onClick.AddListener(OnChangeImageClick);
        // These network listeners are removed in OnClose with the same handlers, so each OnShow
        // must be paired with an OnClose.
        NetManager.AddMsgListener("MsgChangeName", OnMsgChangeName);
        NetManager.AddMsgListener("MsgChangeHdImage", OnMsgChangeHeadImage);
    }

    /// <summary>
    /// 收到改名消息
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgChangeName(MsgBase msgBase)
    {
        MsgChangeName msg = (MsgChangeName)msgBase;
        // Any positive result counts as a rejection; zero or below counts as success and applies
        // msg.name to the input, GameMain, this label and the main panel.
        if (msg.result > 0)
        {
            //修改出错
            PanelManager.Open<TipPanel>("修改呢称失败,可能包含非法字符");
        }
        else
        {
            //修改成功
            PanelManager.Open<TipPanel>("修改成功！");
            nameInput.text = "";
            Debug.Log(msg.name+"msg name");
            GameMain.Instance.playerName = msg.name;
            nameText.text = msg.name;
            // Passes the new name to the MainPanel component on this object so its header shows
            // the same text.
            transform.GetComponent<MainPanel>().SetName(msg.name);
            reNaPanel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 头像改变消息
    /// </summary>
    /// <param name="msgbase"></param>
    private void OnMsgChangeHeadImage(MsgBase msgbase)
    {
        MsgChangeHdImage msg = (MsgChangeHdImage)msgbase;
        // A rejected avatar change is dropped without a message, leaving the old image in place.
        if(msg.result > 0)
        {
            return;
        }
        Sprite sprite = ResourceFactory<Sprite>.LoadResource(msg.imageName);
        headBt.GetComponent<Image>().sprite = sprite;
        transform.GetComponent<MainPanel>().SetImage(sprite);
        // Stores the name rather than the sprite, so MainPanel reloads the avatar by name when it
        // is shown again.
        GameMain.Instance.playerImage = msg.imageName;
    }
    //返回
    private void OnReExitBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        reNaPanel.gameObject.SetActive(false);
    }

    //确定
    private void OnOkBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        //判断是否为空或者是相同名字
        if(nameInput.text == "")
        {
            PanelManager.Open<TipPanel>("呢称不能为空");
            return;
        }
        if(nameInput.text == GameMain.Instance.playerName)
        {
            PanelManager.Open<TipPanel>("呢称和原呢称相同");
            return;
        }
        //发送消息
        MsgChangeName msg = new MsgChangeName();
        Debug.Log(nameInput.text+ "inputtext");
        msg.name = nameInput.text;
        // The UI is not updated here; OnMsgChangeName does that once the reply arrives.
        NetManager.Send(msg);
    }
    //确定更换头像
    private void OnChangeImageClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // Does nothing when no avatar is picked or when the pick equals the current image.
        if (courHedImageName == "" || courHedImageName == GameMain.Instance.playerImage)
        {
            return;
        }
        MsgChangeHdImage msg = new MsgChangeHdImage();
        msg.imageName = courHedImageName;
        NetManager.Send(msg);
    }
    //退出
    private void OnExitBtClick()
    {
        soundPlayer.PlayAudio("Sound_Page");
        soundPlayer.PlayAudio("Sound_Bt");
        reNaPanel.gameObject.SetActive(false);
        Close();
    }


    /// <summary>
    /// 点击修改名字
    /// </summary>
    private void OnCgNaBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        reNaPanel.gameObject.SetActive(true);      
    }

    /// <summary>
    /// 点击更改头像
    /// </summary>
    private void OnHeadBtClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // The head button toggles the picker: opening shows it, and closing also hides the frame
        // and drops the pick.
        if (!headPanel.gameObject.activeSelf)
        {
            headPanel.gameObject.SetActive(true);
            //生成头像列表
            if(imageContent.childCount > 0)
            {
                return;
            }
            Sprite[] sprites = Resources.LoadAll<Sprite>("HeadImage/");
            for(int i = 0; i < sprites.Length; i++)
            {
                GenerateHeadBt(sprites[i]);
            }        
        }
        else
        {
            farm.gameObject.SetActive(false);
            courHedImageName = "";
            headPanel.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 生成头像Btbt
    /// </summary>
    private void GenerateHeadBt(Sprite sprite)
    {
        GameObject go = Object.Instantiate(headImGob);
        go.GetComponent<Image>().sprite = sprite;
        // The object name carries the sprite name, which OnHeadItemClick reads back as the picked
        // avatar.
        go.name = sprite.name;
        go.transform.SetParent(imageContent);
        // SetParent keeps the world placement, so local position and scale are reset to sit inside
        // the layout.
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // The lambda captures this entry's own object, so each button reports its own transform.
        go.GetComponent<Button>().onClick.AddListener(()=> { OnHeadItemClick(go.transform); });
        go.SetActive(true); 
    }

    /// <summary>
    /// 点击头像fram滑动
    /// </summary>
    /// <param name="goTs"></param>
    public void OnHeadItemClick(Transform goTs)
    {
        soundPlayer.PlayAudio("Sound_Bt");
        farm.gameObject.SetActive(true);
        // Reparenting the single frame to the entry overlays it on the picked avatar; picking
        // another entry moves the same frame there.
        farm.SetParent(goTs);
        farm.localPosition = Vector3.zero;
        farm.localScale = Vector3.one;
        courHedImageName = goTs.name;
    }

    public override void OnClose()
    {
        NetManager.RemoveMsgListener("MsgChangeName", OnMsgChangeName);
        NetManager.RemoveMsgListener("MsgChangeHdImage", OnMsgChangeHeadImage);
    }
}
