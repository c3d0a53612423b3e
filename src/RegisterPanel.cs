/*
 * Registration panel. OnShow keeps an optional title string, binds the fields and listens for
 * MsgRegister. Register validates the input locally before sending. A successful reply closes the
 * panel, and every close, whether by the close button or after success, reopens LoginPanel with
 * the stored title.
 */
using UnityEngine;
using UnityEngine.UI;
public class RegisterPanel : BasePanel {

    private InputField idInput;
    private InputField pwInput;
    private InputField repInput;

    private Button regBtn;
    private Button closeBtn;

    private string tempStr;

    public override void OnInit ()    {
		skinName = "Panel_RegisterPanel";
        layer = PanelManager.Layer.Panel;
    }

    public override void OnShow(params object[] pare)
    {
        // Holds the title passed by LoginPanel so that OnClose can give it back.
        if(pare.Length ==1)
        {
            tempStr = (string)pare[0];
        }
        //初始化
        idInput = skin.transform.Find("IdInputField").GetComponent<InputField>();
        pwInput = skin.transform.Find("PwInputField").GetComponent<InputField>();
        // The object name is looked up with its trailing space as written.
        repInput = skin.transform.Find("RepInputField ").GetComponent<InputField>();
        regBtn = skin.transform.Find("RegisterBtn").GetComponent<Button>();
        closeBtn = skin.transform.Find("CloseBtn").GetComponent<Button>();
        //添加监听
        regBtn.onClick.AddListener(OnRegClick);
        closeBtn.onClick.AddListener(OnCloseClick);

        //监听消息事件
        NetManager.AddMsgListener("MsgRegister", OnMsgRegister);

    }

    private void OnMsgRegister(MsgBase msgBase)
    {
        MsgRegister msgRegister = (MsgRegister)msgBase;
        if(msgRegister.result == 0)
        {
            Debug.Log("注册成功");
            PanelManager.Open<TipPanel>("注册成功");
            Close();
        }
        else
        {
            PanelManager.Open<TipPanel>(msgRegister.reasion);
        }
    }

    private void OnCloseClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        Close();
    }

    private void OnRegClick()
    {
        soundPlayer.PlayAudio("Sound_Bt");
        if(idInput.text == "" || pwInput.text == "")
        {
            PanelManager.Open<TipPanel>("用户名和密码不能为空");
            return;
        }
        // The check only runs when both id and password are non-empty; the repeat field must match
        // exactly.
        if(repInput.text != pwInput.text)
        {
            PanelManager.Open<TipPanel>("两次输入的密码不同");
            return;
        }
        NetManager.Send(new MsgRegister { id = idInput.text , pw = pwInput.text  });
        
    }

    public override void OnClose()
    {
        NetManager.RemoveMsgListener("MsgRegister", OnMsgRegister);
        // Reopening here means LoginPanel returns on every close path, carrying the title text it
        // had.
        PanelManager.Open<LoginPanel>(tempStr);
    }
}
