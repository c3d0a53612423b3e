/*
 * A plain notice tip. Show puts parm[0] in the header Text and parm[1] in the description. It
 * hides both buttons of the shared skin and then starts a two-second self-destroy timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageTipNomTip : BaseMessageTip
{
  
    public override void OnInt()
    {
        skinName = "MessageTip_AddFriend";
    }
    public override void Show(params object[] parm)
    {
        Text describtion = skin.transform.Find("DescripText").GetComponent<Text>();
        describtion.text = (string)parm[1];
        Text head = skin.transform.Find("Text").GetComponent<Text>();
        head.text = (string)parm[0];
        // With both buttons hidden, the timer is the only thing that closes this tip.
        skin.transform.Find("AcceptBt").gameObject.SetActive(false);
        skin.transform.Find("RefuseBt").gameObject.SetActive(false);
        StartCoroutine(HideMessage());
    }

    private IEnumerator HideMessage()
    {
        float timer = 2.0f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        Destroy(this.gameObject);
    }


}
