/*
 * Chat panel that slides between a hidden anchor and a shown anchor. Start caches the child
 * objects, hides the two message templates and parks the movable CurPos container under HidePos.
 * Typed text goes to the server as MsgTalkMassage, and each incoming MsgTalkMassage clones one
 * template into the scroll content. A red dot marks new messages that arrive while the panel is
 * hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MassagePanel : MonoBehaviour
{
    private Button button;
    private Button sendBt;
    private Transform content;
    private InputField inputField;
    private RectTransform curPos;
    private RectTransform hidePos;
    private RectTransform showPos;
    private GameObject otherMsgGob;
    private GameObject myMsgGob;
    /// <summary>
    /// Set while MoveMsgPanel runs, so clicks are ignored until the slide finishes.
    /// </summary>
    private bool IsMoving;

    private GameObject redPoint;

    private void Start()
    {
        curPos = transform.Find("CurPos") as RectTransform;
        hidePos = transform.Find("HidePos")as RectTransform;
        showPos = transform.Find("ShowPos") as RectTransform;
        button = transform.Find("CurPos/Button").GetComponent<Button>();
        sendBt = transform.Find("CurPos/SendBt").GetComponent<Button>();
        content = transform.Find("CurPos/Scroll View/Viewport/Content");
        inputField = transform.Find("CurPos/InputField").GetComponent<InputField>();
        otherMsgGob = transform.Find("OtherMessage").gameObject;
        myMsgGob = transform.Find("MyMessage").gameObject;
        redPoint = button.transform.Find("Image").gameObject;
        otherMsgGob.SetActive(false);
        myMsgGob.SetActive(false);
        curPos.anchorMax = Vector2.zero;
        curPos.anchorMin = Vector2.zero;
        // Being parented under HidePos is what OnClickButton and OnMsgTalkMassage treat as the
        // hidden state.
        curPos.SetParent(hidePos);
        curPos.localPosition = Vector3.zero;
        button.onClick.AddListener(OnClickButton);
        sendBt.onClick.AddListener(OnClickSendBt);
        NetManager.AddMsgListener("MsgTalkMassage", OnMsgTalkMassage);
    }

    private void OnMsgTalkMassage(MsgBase msgBase)
    {
        MsgTalkMassage msg = (MsgTalkMassage)msgBase;
        GameObject gob;
        string showText="";
        // Messages with the local player's id use the own-message template with the label after
        // the text; others are prefixed with the sender's name from BattleManager.
        if (msg.id== GameMain.Instance.id)
        {
            gob = Object.Instantiate(myMsgGob);
            showText = msg.massage + ":我";
        }
        else
        {
            gob=Object.Instantiate(otherMsgGob);
            showText = BattleManager.GetCharacter(msg.id).playerName+":"+msg.massage;
        }
        gob.transform.Find("Text").GetComponent<Text>().text = showText;
        gob.transform.SetParent(content);
        gob.transform.localPosition = Vector3.zero;
        gob.transform.localScale = Vector3.one;
        gob.SetActive(true);
        // The red dot is set only while hidden, so messages seen with the panel open are not
        // flagged.
        if (curPos.parent==hidePos)
        {
            SetRedPoint(true);
        }
    }

    private void SetRedPoint(bool value)
    {
        redPoint.SetActive(value);
    }

    private  void OnClickSendBt()
    {
        if (inputField.text=="")
        {
            return;
        }
        NetManager.Send(new MsgTalkMassage() { massage = inputField.text });
        inputField.text = "";
    }


    private void OnClickButton()
    {
        SetRedPoint(false);
        if (!IsMoving)
        {
            // Passing true when the panel is currently hidden makes each click toggle it.
            StartCoroutine(MoveMsgPanel(curPos.parent == hidePos));
        }
    }

    private IEnumerator MoveMsgPanel(bool show)
    {
        IsMoving = true;
      
        if (show)
        {
            Debug.Log("show");
            // SetParent keeps the world position, so localPosition becomes the offset to the new
            // anchor; the loop below closes that offset at 1000 units per second, so a 500-unit
            // gap takes about half a second.
            curPos.SetParent(showPos);
        }
        else
        {
            curPos.SetParent(hidePos);
        }
       
        while (Vector3.Distance(curPos.localPosition,Vector3.zero)>0.1f)
        {
            curPos.localPosition = Vector3.MoveTowards(curPos.localPosition,Vector3.zero,1000f*Time.deltaTime);
            yield return null;
        }
        curPos.localPosition = Vector3.zero;
        IsMoving = false;
    }

    private void OnDisable()
    {
        NetManager.RemoveMsgListener("MsgTalkMassage", OnMsgTalkMassage);
    }
}
