/*
 * Login panel. OnShow binds the inputs and buttons and listens for MsgLogin and connect events.
 * The login and tourist buttons send a MsgLogin after checking that both fields are filled. A
 * successful reply stores the player's id, name and head image in GameMain, loads MainScene and
 * closes the panel. Register closes this panel and opens RegisterPanel with the current title
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : BasePanel {

    private InputField idInput;
    private InputField pwInput;

    private Button loginBtn;
    private Button regBtn;

    private Text titeText;
    /// <summary>
    /// Connect events only change this string; Update copies it into titeText every frame.
    /// </summary>
    private string titeTex;

    private Button tourestBt;
    private Button tipBt;
    private GameObject tipText;
    
    public override void OnInit()
    {
        skinName = "Panel_LoginPanel";
        layer = PanelManager.Layer.Panel;
    }
    public override void OnShow(params object[] pare)
    {
        //初始化
        idInput = skin.transform.Find("IdInputField").GetComponent<InputField>();
        pwInput = skin.transform.Find("PwInputField ").GetComponent<InputField>();
        loginBtn = skin.transform.Find("LoginBtn").GetComponent<Button>();
        regBtn = skin.transform.Find("RegisterBtn").GetComponent<Button>();
        titeText = skin.transform.Find("TiteText").GetComponent<Text>();
        tourestBt = skin.transform.Find("Tourest").GetComponent<Button>();
        tipBt = skin.transform.Find("QuestionBt").GetComponent<Button>();
        tipText = skin.transform.Find("TipText").gameObject;
        tipText.SetActive(false);

        //添加监听
        loginBtn.onClick.AddListener(OnLoginClick);
        regBtn.onClick.AddListener(OnRegClick);
        tourestBt.onClick.AddListener(OnTourestClick);
        tipBt.onClick.AddListener(OnTipClick);

        //监听网络连接
        NetManager.AddMsgListener("MsgLogin", OnMsgLogin);
        NetManager.AddEventListener(NetManager.NetEvent.ConnectSucc, OnConnectSucc);
        NetManager.AddEventListener(NetManager.NetEvent.ConnectFail, OnConnectFail);
        titeTex = "连接服务器中...";
        // A single argument overrides the default connecting message, for example the text
        // RegisterPanel passes back.
        if(pare.Length == 1)
        {
            titeTex = (string)pare[0];
        }
    }

    private void OnTipClick()
    {
        tipText.SetActive(!tipText.activeSelf);
    }

    private void OnTourestClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        if (idInput.text == "" || pwInput.text == "")
        {
            PanelManager.Open<TipPanel>("用户名和密码不能为空");
            return;
        }
        // Sends tourest = 0, which OnMsgLogin later reads back as a tourist login.
        NetManager.Send(new MsgLogin { id = idInput.text, pw = pwInput.text ,tourest = 0});
    }

    private void OnConnectFail(string err)
    {
        Debug.Log("fale");
         titeTex = "抱歉连接服务器失败";
    }

    private void OnConnectSucc(string err)
    {
        Debug.Log("succ");
         titeTex = "连接服务器成功";
    }
    /// <summary>
    /// 登录回调
    /// </summary>
    /// <param name="msgBase"></param>
    private void OnMsgLogin(MsgBase msgBase)
    {
        MsgLogin msgLogin = (MsgLogin)msgBase;
        if(msgLogin.result ==0)
        {
            Debug.Log("登录成功");
            //保存玩家标记信息信息
            GameMain.Instance.id = msgLogin.id;
            GameMain.Instance.playerName = msgLogin.name;
            GameMain.Instance.playerImage = msgLogin.headImage;
            // Only a reply with tourest 0 marks the player as a tourist, which starts GameMain's
            // time count below.
            GameMain.Instance.isTour = msgLogin.tourest == 0;
            

            //进入游戏场景
            GameMain.Instance.LodeScene("MainScene");
            var str = string.Format("欢迎你{0}",msgLogin.name);
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("游戏助手", str);
            if (GameMain.Instance.isTour)
            {
                GameMain.Instance.StartCountTime();
            }

            // Closing removes the listeners in OnClose; a failed reply leaves the panel open for
            // another try.
            Close();
        }
        else
        {
            Debug.Log("登录失败");
            Debug.Log("reasion" + msgLogin.reasion );
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("登录失败", msgLogin.reasion);
            
        }
    }
    public override void OnClose()
    {
        NetManager.RemoveMsgListener("MsgLogin", OnMsgLogin);
        NetManager.RemoveEventListener(NetManager.NetEvent.ConnectSucc, OnConnectSucc);
        NetManager.RemoveEventListener(NetManager.NetEvent.ConnectFail, OnConnectFail);
    }

    public void OnLoginClick ()    {
		soundPlayer.PlayAudio("Sound_Bt");
        if (idInput.text == "" || pwInput.text == "")
        {
            PanelManager.Open<TipPanel>("用户名和密码不能为空");
            return;
        }
        // Unlike the tourist button, tourest is left unset here.
        NetManager.Send(new MsgLogin { id = idInput.text , pw = pwInput.text });
    }

    public void OnRegClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        // Closes first, then passes the current title so that RegisterPanel can hand it back to
        // LoginPanel when it closes.
        Close();
        PanelManager.Open<RegisterPanel>(titeTex);
    }

    private void Update()
    {
        titeText.text = titeTex;
    }
}
