/*
 * A friend-request result tip. It shows the given text in the shared add-friend skin with the
 * refuse button hidden. Accept destroys the tip; otherwise it destroys itself after a timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageAddFrResultTip : BaseMessageTip
{
    Button okBt;
    Button noBt;
    public override void OnInt()
    {
        skinName = "MessageTip_AddFriend";
    }
    public override void Show(params object[] parm)
    {
        okBt = skin.transform.Find("AcceptBt").GetComponent<Button>();
        noBt = skin.transform.Find("RefuseBt").GetComponent<Button>();
        string mag = (string)parm[0];
        Text descriptionText = skin.transform.Find("DescripText").GetComponent<Text>();
        descriptionText.text = mag;

        noBt.gameObject.SetActive(false);
        okBt.onClick.AddListener(OnClickOkBt);
        StartCoroutine(HideMessage());
    }

    private void OnClickOkBt()
    {
        Destroy(gameObject);
    }
    private IEnumerator HideMessage()
    {
        // The count-down uses scaled frame time, so the tip lasts about 1.5 seconds of game time.
        float timer = 1.5f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
