/*
 * Init caches the GameMain/Canvas/Message transform and must run before any tip is made.
 * GenerateNewTipMesg<T> builds a full-stretch RectTransform object under it and adds T. It then
 * calls Init so the skin exists before Show receives the arguments.
 */
using UnityEngine;

public class MessageTipManager
{
    private static Transform messageParent;

    public static void Init()
    {
        messageParent = GameObject.Find("GameMain/Canvas/Message").transform;
    }

    public static void GenerateNewTipMesg<T>(params object[] parm) where T:BaseMessageTip
    {
        GameObject tipObj = new GameObject(typeof(T).ToString());
        RectTransform rectTran= tipObj.AddComponent<RectTransform>();
        tipObj.transform.SetParent(messageParent);
        tipObj.transform.localScale = Vector3.one;
        tipObj.transform.localPosition = Vector3.zero;
        rectTran.anchorMax = Vector2.one;
        rectTran.anchorMin = Vector2.zero;
        rectTran.sizeDelta = Vector2.zero;
        T tip=tipObj.AddComponent<T>();
        tip.Init();
        tip.Show(parm);

    }
}
