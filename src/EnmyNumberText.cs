using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 剩余怪物数量: shows how many monsters are alive whenever BattleManager raises enmyNumberDele.
/// </summary>
public class EnmyNumberText : MonoBehaviour
{
    public delegate void EnmyNumberDele();
    public static EnmyNumberDele enmyNumberDele;
    Text numberText;

    void Start()
    {
        numberText = GetComponent<Text>();
        enmyNumberDele += ReNumber;
        ReNumber();
    }

    public void ReNumber()
    {
        numberText.text = BattleManager.enmys.Count.ToString();
    }

    private void OnDisable()
    {
        enmyNumberDele -= ReNumber;
    }
}
