/*
 * Test harness. StartChek encodes a sample Result as JSON through SequrtCoding and shows the
 * encoded bytes as UTF-8 text. Splittext decodes that stored value back and shows its fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquateTest : MonoBehaviour
{
    public InputField nameInp;
    public InputField idInp;
    public Button chekBt;
    public Button splitBt;
    public InputField splitInput;

    public SequrtCod sequrt;
    // Use this for initialization
    void Start()
    {
        chekBt.onClick.AddListener(StartChek);
        splitBt.onClick.AddListener(Splittext);
    }

    public void StartChek()
    {
        
        
        string a = JsonUtility.ToJson(new Result() { name = "张三", idcard = "110101199001010000", address = "实打实", birthday = "4564564",res=1});
       sequrt= SequrtCoding.EnCoding(a);
        splitInput.text= System.Text.Encoding.UTF8.GetString(sequrt.body)+" tos:"+ sequrt.body.ToString();
    }
    
    public void Splittext()
    {
        // Depends on sequrt holding the value from an earlier StartChek.
        Result b = JsonUtility.FromJson<Result>(SequrtCoding.DeCoding(sequrt));
        splitInput.text= b.name + "\n" + b.idcard + "\n" + b.res + "\n" + b.sex + "\n" + b.birthday + "\n" + b.address;
    }
}
