/*
 * A room-invite tip. Accept sends MsgEnterRoom for the room and Refuse sends MsgInviteInRoomValue
 * with valeu 1 and a reason to the inviter. Both then destroy the tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageInviteTip : BaseMessageTip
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
        mag = string.Format("<color=red>{0}</color>想要邀请你和TA一起战斗", mag);
        descriptionText.text = mag;
        // parm must hold the inviter name, a boxed int room id and the inviter id string. The
        // casts run only when a button is clicked.
        okBt.onClick.AddListener(() => { OnClickOkBt((int)parm[1]); });
        noBt.onClick.AddListener(() => { OnClickNoBt((string)parm[2]); });
    }

    private void OnClickNoBt(string inviterId)
    {
        NetManager.Send(new MsgInviteInRoomValue()
        {
            targetId = inviterId,
            valeu = 1,
            resion = "对方拒绝了请求",
        });
        Destroy(gameObject);
       
    }

    private void OnClickOkBt(int roomId)
    {
        NetManager.Send(new MsgEnterRoom
        {
            id = roomId
        });
        Destroy(gameObject);
    }
}
