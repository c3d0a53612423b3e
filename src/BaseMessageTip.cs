/*
 * Base for popup tips: Init calls OnInt so a subclass sets skinName, then instantiates that prefab
 * as a child 90 units up; Show then fills it.
 */
using UnityEngine;

public class BaseMessageTip : MonoBehaviour
{
    protected GameObject skin;
    public string skinName;
    public virtual void OnInt() { }

    public void Init()
    {
        OnInt();
        GameObject skinRes = ResourceFactory<GameObject>.LoadResource(skinName);
        skin = GameObject.Instantiate(skinRes);
        skin.transform.SetParent(transform);
        skin.transform.localScale = Vector3.one;
        skin.transform.localPosition = new Vector3(0, 90, 0);
    }
    public virtual void Show(params object[] parm) {  }
}
