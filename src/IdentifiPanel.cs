/*
 * Real-name verification panel. OnShow finds the name and id fields, buttons and wait overlay,
 * hooks the overlay to the static startWait and endWait delegates, and listens for MsgIdentifi.
 * Checking validates the input locally and then calls Sequrte.Instance.StratCheck. A MsgIdentifi
 * with value 0 hides the overlay, opens a TipPanel and closes this panel, and OnClose unhooks
 * everything again.
 */
using UnityEngine;
using UnityEngine.UI;
public class IdentifiPanel : BasePanel {
    //输入框
    private InputField nameInp;
    private InputField idInp;
    //按键
    private Button checkBt;
    private Button closeBt;
    //等待面板
    private GameObject waitPanel;
    //开始等待
    public delegate void Waitdele();
    /// <summary>
    /// Static, so other code can show or hide the overlay through these delegates without holding
    /// this panel.
    /// </summary>
    public static Waitdele startWait;
    public static Waitdele endWait;

    //初始化面板
    public override void OnInit()
    {
        skinName = "Panel_Identifi";
        layer = PanelManager.Layer.Panel;
    }

    //显示该面板
    public override void OnShow(params object[] pare)
    {
        nameInp = skin.transform.Find("Bgimage/Name").GetComponent<InputField>();
        idInp = skin.transform.Find("Bgimage/Id").GetComponent<InputField>();
        checkBt = skin.transform.Find("Bgimage/CheckBt").GetComponent<Button>();
        closeBt = skin.transform.Find("Bgimage/ExitBt").GetComponent<Button>();
        waitPanel = skin.transform.Find("WaitPanel").gameObject;

        checkBt.onClick.AddListener(OnClickCkeckBt);
        closeBt.onClick.AddListener(OnClickCloseBt);
        //函数注册
        startWait += ShowWaitPanel;
        endWait += HideWaitePanel;
        waitPanel.SetActive(false);
        NetManager.AddMsgListener("MsgIdentifi",OnMsgIdentfi);
        }

    private void OnMsgIdentfi(MsgBase msgBase)
    {
        Debug.Log("receive**********");
        var msg = (MsgIdentifi)msgBase;
        // Any non-zero value is ignored, so the overlay stays as it is.
        if(msg.value != 0)
        {
            return;
        }
        HideWaitePanel();
        PanelManager.Open<TipPanel>("你通过了实名认证");
        Close();
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void ShowWaitPanel()
    {
        waitPanel.SetActive(true);
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    public void HideWaitePanel()
    {
        waitPanel.SetActive(false);
    }
    private void OnClickCloseBt()
    {
        Close();
    }

    /// <summary>
    /// 提交认证
    /// </summary>
    private void OnClickCkeckBt()
    {
        var name = nameInp.text;
        var id = idInp.text;
        // The non-short-circuit | evaluates both comparisons; the result is the same as with ||.
        if(name =="" | id =="")
        {
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("身份验证失败", "名字和身份证不能为空");
            return;
        }
        if(!IsChinese(name))
        {
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("身份验证失败", "名字必须是中文");
            return;
        }
        Sequrte.Instance.StratCheck(name,id);
    }
    /// <summary>
    /// 检查是否是中文
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private bool IsChinese(string text)
    {
        char[] arr = text.ToCharArray();
        for (int i = 0; i < arr.Length; i++)
        {
            // Any character above 127 passes, so only ASCII letters, digits, spaces and symbols
            // are rejected; for example, "李A" fails on 'A' (65).
            if(arr[i] <=127) //不是中文
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 清除
    /// </summary>
    public override void OnClose()
    {
        startWait -= ShowWaitPanel;
        endWait -= HideWaitePanel;
        NetManager.RemoveMsgListener("MsgIdentifi", OnMsgIdentfi);
    }
}
