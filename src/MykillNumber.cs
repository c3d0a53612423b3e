/*
 * Keeps a Text showing the local player's kill count from BattleManager.scorInfos. It draws once
 * on Start and again whenever reNumberEvt is raised, and disabling it unsubscribes. A player with
 * no score entry shows 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 我的击杀数: shows the local player's kill count whenever BattleManager raises reNumberEvt.
/// </summary>
public class MykillNumber : MonoBehaviour
{
    public delegate void ReNumberDele();
    public static ReNumberDele reNumberEvt;
    Text numberText;

    void Start()
    {
        numberText = GetComponent<Text>();
        reNumberEvt += ReNumber;
        ReNumber();
    }

    public void ReNumber()
    {
        ScorInfo scorInfo;
        BattleManager.scorInfos.TryGetValue(GameMain.Instance.id, out scorInfo);
        numberText.text = scorInfo == null ? "0" : scorInfo.killNumber.ToString();
    }

    private void OnDisable()
    {
        reNumberEvt -= ReNumber;
    }
}
