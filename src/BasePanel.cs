/*
 * Base for UI panels. Inint loads the prefab named by skinName, instantiates it into skin and
 * initialises the SoundPlayer on a parent, so skinName must already be set, which subclasses do in
 * OnInit. Close hands PanelManager this panel's runtime type name.
 */
using UnityEngine;
using UnityEngine.UI;
public class BasePanel : MonoBehaviour {

    public  SoundPlayer soundPlayer;
    //皮肤路径
    public string skinName;
    //皮肤克隆体
    public GameObject skin;
    public PanelManager.Layer layer; //所在的层
    //Inint
    public void Inint()
    {
        //克隆体
        GameObject skinPrefab = ResourceFactory<GameObject>.LoadResource(skinName);
        skin = Instantiate(skinPrefab);

        // GetComponentInParent also checks this object itself; if no SoundPlayer is found, the
        // Init call below throws.
        soundPlayer = GetComponentInParent<SoundPlayer>();
       
        soundPlayer.Init();
    }

    //实例关闭方法
    public void Close()
    {
        string name = GetType().ToString();
        PanelManager.Close(name);
    }

    //虚方法
    public virtual void OnInit()
    {

    }//初始化
    public virtual void OnShow(params object[] pare)
    {

    }//显示
    public virtual void OnClose()
    {

    } //关闭


}
