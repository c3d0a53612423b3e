/*
 * An incoming friend-request tip. Show writes the requester's name from parm[0] in red. Accept and
 * Refuse send MsgAddFriendResult with result 0 or 1 for the id in parm[1]. The tip destroys itself
 * when any MsgAddFriendResult arrives, and OnDestroy then removes that listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageAddFriend : BaseMessageTip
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
        mag = string.Format("<color=red>{0}</color>想要和你成为好友", mag);
        descriptionText.text = mag;
        okBt.onClick.AddListener(() => { OnClickOkBt((string)parm[1]); });
        noBt.onClick.AddListener(() => { OnClickNoBt((string)parm[1]); });
        // The buttons only send messages and do not close the tip. This listener closes it, on any
        // result message and not only the one for this request.
        NetManager.AddMsgListener("MsgAddFriendResult", OnMsgAddFriendResult);
    }

    private void OnMsgAddFriendResult(MsgBase msgBase)
    {
        Destroy(gameObject);
    }

    private void OnClickNoBt(string id)
    {
        NetManager.Send(new MsgAddFriendResult
        {
            result = 1,
            targerId = id
        });
    }

    private void OnClickOkBt(string id)
    {
        NetManager.Send(new MsgAddFriendResult
        {
            result = 0,
            targerId=id
        });
    }

    private void OnDestroy()
    {
        NetManager.RemoveMsgListener("MsgAddFriendResult", OnMsgAddFriendResult);

    }
   
}
