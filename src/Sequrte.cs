/*
 * Runs an identity check. StratCheck validates the name and the 18-character ID number locally,
 * then asks the server with MsgCheckIdentfi. The server's reply lands in OnMsgCheckIdentfi, which
 * either reports a result directly or runs Check against an HTTP identity service. Check parses
 * the reply with SpriteResult and, on success, sends MsgIdentifi and an encoded copy of the Result
 * to the server. Instance lazily creates a GameObject carrying this component, whose Start
 * registers the reply listener.
 */
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using UnityEngine;

/// <summary>
/// Parsed identity reply; it is also serialized with JsonUtility before encoding, so it is marked
/// Serializable.
/// </summary>
[System.Serializable]
public class Result
{
    public string name;
    public string idcard;
    public int res;
    public string sex;
    public string birthday;
    public string address;
}

public class Sequrte : MonoBehaviour
{
    public static Sequrte sequrte;
    public static Sequrte Instance
    {
        get
        {
            if (sequrte==null)
            {
                sequrte = new GameObject("SQ").AddComponent<Sequrte>();
            }
            return sequrte;
        }
    }
    /// <summary>
    /// Read from PlayerPrefs on every access, with a built-in default when the key is unset.
    /// </summary>
    string host => PlayerPrefs.GetString("eidHost", "https://eid.shumaidata.com");
    const string path = "/eid/check";
    const string method = "POST";
    const string appcode = "YOUR_APPCODE";
    // Use this for initialization
    void Start()
    {
        NetManager.AddMsgListener("MsgCheckIdentfi", OnMsgCheckIdentfi);
    }

    void OnDestroy()
    {
        NetManager.RemoveMsgListener("MsgCheckIdentfi", OnMsgCheckIdentfi);
    }

    private void OnMsgCheckIdentfi(MsgBase msgBase)
    {
        // A result of 1 starts the web check, 0 is treated as already verified and 2 as a
        // mismatch; any other value does nothing.
        MsgCheckIdentfi msg = (MsgCheckIdentfi)msgBase;

        //正常
        if (msg.result == 1)
        {
            string name = msg.name;
            string idcard = msg.idcard;
            StartCoroutine(Check(name,idcard));
        }
        else if (msg.result == 0)
        {
            Debug.Log("数据库验证身份成功");
            IdentifiPanel.endWait();
            PanelManager.Open<TipPanel>("你通过了实名认证");
            PanelManager.Close("IdentifiPanel");
        }
        else if(msg.result==2)
        {
            IdentifiPanel.endWait();
            PanelManager.Open<TipPanel>("抱歉 你的身份信息不符合 请检查后重试");
        }

    }

    IEnumerator Check(string name, string id)
    {
        // The whole request runs synchronously in the coroutine's first step; the trailing yield
        // only ends it.
        Debug.Log("startck");
        bool Is = true;
        string querys = string.Format("idcard={0}&name={1}", id, name);

        string bodys="";
        string url = host + path;
        HttpWebRequest httpRequest = null;
        HttpWebResponse httpResponse = null;
        if (0 < querys.Length)
        {
            url = url  + "?" + querys;
        }
        // The callback is set on ServicePointManager, so it applies process-wide to later HTTPS
        // requests, not just this one.
        if (host.Contains("https://"))
        {
            //如果采用https协议 设置证书校验
            ServicePointManager.ServerCertificateValidationCallback
                    = new RemoteCertificateValidationCallback(CheckValidationResult);
            httpRequest = (HttpWebRequest)WebRequest.CreateDefault(new System.Uri(url));
        }
        else
        {
            httpRequest = (HttpWebRequest)WebRequest.Create(url);
        }
        //设置http方法post get 等
        httpRequest.Method = method;
        //设置AppCode同时设置请求头

        httpRequest.Headers.Add("Authorization", "APPCODE " + appcode);

        
        //body传参数 
        if (0 < bodys.Length)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(bodys);
            using (Stream stream = httpRequest.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
        }
        // Only WebException is caught; it sets Is to false so the error tip is shown below.
        try
        {
            //发送请求并获取相应
            httpResponse = (HttpWebResponse)httpRequest.GetResponse();
        }
        catch (WebException ex)
        {
            Debug.Log("getRespon err" + ex.ToString());
            httpResponse = (HttpWebResponse)ex.Response;
            Is = false;

        }
        //获取回复介质
        if (Is)
        {
            Stream st = httpResponse.GetResponseStream();
            StreamReader reader = new StreamReader(st, System.Text.Encoding.GetEncoding("utf-8"));
            string result = reader.ReadToEnd();
            if (reader != null)
                reader.Close();
            if (st != null)
                st.Close();
            if (httpResponse != null)
                httpResponse.Close();
            
            // A null result covers both a non-zero status and a res of 2.
            Result results =SpriteResult(result);
            //如果验证身份失败
            if (results==null)
            {
                Debug.Log("not cof");
                IdentifiPanel.endWait();
                PanelManager.Open<TipPanel>("抱歉 你的身份信息不符合 请检查后重试");
            }
            //如果验证身份成功
            else
            {
                Debug.Log("网页验证身份成功");
                // Unlike the failure branches, this one leaves IdentifiPanel waiting; it reports
                // success with MsgIdentifi and sends the Result as JSON encoded by SequrtCoding.
                NetManager.Send(new MsgIdentifi() {value = 0,playerid= GameMain.Instance.id });
                SequrtCod cd = SequrtCoding.EnCoding(JsonUtility.ToJson(results));
                NetManager.Send(new MsgSaveIdentfi() {idcard=results.idcard,sequrtCod=cd});
            }
        }
        //如果 验证时出错 请求失败
        else
        {
            IdentifiPanel.endWait();
            PanelManager.Open<TipPanel>("抱歉 查询身份时出现错误 请稍后再试");
            Debug.Log("checkFail");

        }
        yield return null;
    }

    /// <summary>
    /// 处理方法
    /// </summary>
    /// <param name="name"></param>
    /// <param name="id"></param>
    public void StratCheck(string name, string id)
    {
        // An empty name or an invalid ID is rejected locally with a tip before anything is sent.
        if (name=="")
        {
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("身份验证失败", "名字为空");
            return;
        }
        if (!IsIdValidate(id))
        {
            MessageTipManager.GenerateNewTipMesg<MessageTipNomTip>("身份验证失败", "输入的身份证无效");
            return;
        }
        IdentifiPanel.startWait();
        NetManager.Send(new MsgCheckIdentfi() { playerId = GameMain.Instance.id, name = name, idcard = id });
        
    }
    //判断是否是合格的身份证。网上大部分都是18位的，通过验证前16位，
    //然后通过余数来算出最后一位，也有网站做的可以验证到15位
    //少部分考虑到未出生的孩子，即19、20位，如果你考虑到了可以看看另外几种情况
    private bool IsIdValidate(string id)
    {
        string Id = id;
        try
        {
            //判断长度是否为18位
            if (Id.Length != 18)
            {
                return false;
            }

            //验证前17位是否有非法字符
            long n = 0;
            // The first 17 characters must parse as a number of at least 10^16, so the first digit
            // is non-zero. The whole string, with x or X turned into 0, must also parse, so the
            // last character is a digit or x.
            if (long.TryParse(Id.Remove(17), out n) == false
    || n < System.Math.Pow(10, 16)
    || long.TryParse(Id.Replace('x', '0').Replace('X', '0'), out n) == false)
            {
                Debug.Log("数字验证失败");
                return false;
            }

            //身份证地址是否包含正确省份
            if ("11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91".IndexOf(Id.Remove(2)) == -1)
            {
                Debug.Log("省份验证失败");
                return false;
            }
            //是否包含正确日期
            string birth = Id.Substring(6, 8).Insert(6, "-").Insert(4, "-");
            System.DateTime time = new System.DateTime();
            if (System.DateTime.TryParse(birth, out time) == false)
            {
                Debug.Log("生日验证失败");
                return false;
            }
            //验证校检位
            string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
            string[] Wi = ("7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2").Split(',');
            char[] Ai = Id.Remove(17).ToCharArray();
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
            }
            int y = -1;
            System.Math.DivRem(sum, 11, out y);
            if (arrVarifyCode[y] != Id.Substring(17, 1).ToLower())
            {
                Debug.Log("校验码验证失败");
                return false;
            }
            return true;//符合GB11643-1999标准 
        }
        catch (System.Exception ex)
        {
            // Any exception falls through to the false return below.
            Debug.LogError("CheckChinaIDCardNumber 身份证校验失败  号码:" + Id + ex.ToString());
        }
        Debug.Log("final false");
        return false;
    }

    /// <summary>
    /// 校验https证书
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="certificate"></param>
    /// <param name="chain"></param>
    /// <param name="errors"></param>
    /// <returns></returns>
    public static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
    {
        // Accepts the server certificate only when there are no SSL policy errors.
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// 解析网页请求
    /// </summary>
    /// <param name="resultSt"></param>
    /// <returns></returns>
    public Result SpriteResult(string resultSt)
    {
        // Reads the reply by position rather than as JSON. In the segment after the first '{', the
        // single character two places past the first ':' is the status and must be 0. The segment
        // after the second '{' is split on commas into fields.
        string[] results = resultSt.Split('{');

       int valu = int.Parse(results[1].Substring(results[1].IndexOf(':') + 2, 1));
       if (valu!=0)
        {
            return null;
        }
        string[] value = results[2].Split(',');

        string[] strings = new string[value.Length];
        for (int i = 0; i < value.Length; i++)
        {
          // Each value runs from two characters past the field's first ':' to its last quote, so
          // "name":"abc" yields abc.
          strings[i] = value[i].Substring(value[i].IndexOf(':') + 2, value[i].LastIndexOf('"') - (value[i].IndexOf(':') + 2));
        }

        Result result = new Result();
        result.name = strings[0];
        result.idcard = strings[1];
        result.res = int.Parse(strings[2]);
        result.sex = strings[4];
        result.birthday = strings[5];
        result.address = strings[6];
        
        // A res of 2 is treated as a failed match, like a non-zero status.
        if (result.res == 2)
        {
            return null;
        }
        Debug.Log(result.name + "\n" + result.idcard + "\n" + result.res + "\n" + result.sex + "\n" + result.birthday + "\n" + result.address);
        return result;
    }


}
