/*
 * Shows death and revival UI through two static delegates that Start subscribes to and OnDisable
 * unsubscribes from. On death, the character's UI item is marked and a 15-second coroutine refills
 * its curHp. For the local character, that coroutine also shows a countdown panel and finally
 * sends MsgPlayerRelife. On revival, the item is hidden, and for the local character the panel is
 * hidden too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class DieEvent : MonoBehaviour
{

    Transform diePanel;
    Text countText;
    public delegate void DieDel(BaseCharacter character);
    public static DieDel dieEvent;
    public static DieDel relifeEvent;
    // Start is called before the first frame update
    void Start()
    {
        diePanel = transform.Find("DiePanel");
        countText = diePanel.Find("Count").GetComponent<Text>();
        diePanel.gameObject.SetActive(false);
        dieEvent += SetDieUi;
        relifeEvent += SetRelifeUi;
    }
    public void SetDieUi(BaseCharacter character)
    {
        PlayerUiInfoManager.SetDieItem(character.id);
        if (character.id==GameMain.Instance.id)
        {
            StartCoroutine(CtrDieEnum(character));
        }
        else
        {
            StartCoroutine(SyncEnum(character));
        }
    }
    public IEnumerator SyncEnum(BaseCharacter character)
    {
        float timer = 0;
        float relifeTiem = 15;
        float timeHp = character.hp / relifeTiem;
        character.curHp = 0;
        while (timer <= relifeTiem)
        {
            int count = (int)(relifeTiem - timer);
            // count is the whole seconds left, so with hp 150 (timeHp 10) at timer 3.4, count is
            // 11 and curHp is 40, reaching the full 150 once count drops to 0.
            character.curHp = (relifeTiem - count) * timeHp;
            timer += Time.deltaTime;
            yield return null;
        }
    }




    //角色死亡第一视角
    public IEnumerator CtrDieEnum(BaseCharacter character)
    {
        diePanel.gameObject.SetActive(true);

        float timer = 0;
        float relifeTiem = 15;
        float timeHp = character.hp / relifeTiem;
        character.curHp = 0;
        while (timer <= relifeTiem)
        {
            int count = (int)(relifeTiem - timer);
            countText.text = count.ToString();
            character.curHp = (relifeTiem - count) * timeHp;
            timer += Time.deltaTime;
            yield return null;
        }
        // Only the local client's coroutine sends the full hp back; hiding the panel is left to
        // SetRelifeUi through relifeEvent.
        NetManager.Send(new MsgPlayerRelife
        {
            hp=character.hp
        });
    }
    //角色复活
    public void SetRelifeUi(BaseCharacter character)
    {
        PlayerUiInfoManager.HideDieItem(character.id);
        if (character.id!=GameMain.Instance.id)
        {
            return;
        }
        diePanel.gameObject.SetActive(false);

    }

    private void OnDisable()
    {
        dieEvent -= SetDieUi;
        relifeEvent -= SetRelifeUi;
    }
}
