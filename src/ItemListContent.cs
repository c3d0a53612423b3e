/*
 * Keeps a scrollable list of buttons, one per nearby weapon, keyed by weapon name.
 * SelectGroundItem adds and removes entries through AddWepenBt and RemoveWepenBt. Each frame,
 * Update hides the list while the player aims or the list is empty. Otherwise it shows the list
 * and drops buttons for weapons now tagged InHand. Clicking a button sends a change-weapon message
 * to the server and does not equip the weapon here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemListContent : MonoBehaviour
{
    /// <summary>
    /// wepenBtDic and wepens gain and lose entries together, so CheckHandWepen can index wepens up
    /// to the dictionary's count.
    /// </summary>
    public Dictionary<string, GameObject> wepenBtDic = new Dictionary<string, GameObject>();
    private List<BaseWepen> wepens = new List<BaseWepen>();
    private CtrlCharacter player;

    private Transform content;
    private Transform wepenList;
    // Start is called before the first frame update
    void Start()
    {
        wepenList = transform.Find("WepenList");
        content = transform.Find("WepenList/Viewport/Content");
        player = FindObjectOfType<CtrlCharacter>();
    }

    // Update is called once per frame
    void Update()
    {
        // The player may not exist on early frames, so the lookup is retried each frame and the
        // rest of Update waits until it succeeds.
        if (player == null)
        {
            player = FindObjectOfType<CtrlCharacter>();
            return;
        }
        if (player.animator.GetBool("Aim") || wepenBtDic.Count <= 0 )
        {
            CloseWepenList();
            return;
        }
        if (wepenBtDic.Count > 0)
        {
            OpenWepenList();
        }
        
        CheckHandWepen();
    }


    //检查武器是否在手里
    private void CheckHandWepen()
    {
        for (int i = 0; i < wepenBtDic.Count; i++)
        {
            BaseWepen baseWepen = wepens[i];
            if (baseWepen.tag == "InHand")
                RemoveWepenBt(baseWepen);
        }
    }

    public void CloseWepenList()
    {
        wepenList.gameObject.SetActive(false);
    }

    public void OpenWepenList()
    {
        wepenList.gameObject.SetActive(true);
    }
    //添加武器按键
    public void AddWepenBt(BaseWepen wepen)
    {
        // A trigger can call this before this object's Start has run, so content is looked up here
        // as well.
        if (content == null)
        {
            content = transform.Find("WepenList/Viewport/Content");
        }

        // A name that is already listed is ignored, so entering the same weapon's trigger twice
        // still gives one button.
        if (wepenBtDic.ContainsKey(wepen.name))
        {
            return;
        }
        //按键预设体
        GameObject btPr = ResourceFactory<GameObject>.LoadResource("Wepen_Bt");
        //根据武器名字搜索武器sprite
        Sprite sprite = ResourceFactory<Sprite>.LoadResource(wepen.wepenTypeName + "Sprite");
        Debug.Log(sprite + "wepensprite");
        //实例化按键
        GameObject bt = Object.Instantiate(btPr);
        bt.transform.Find("Image").GetComponent<Image>().sprite = sprite;
        // The delegate captures this wepen, so each button requests its own weapon.
        bt.GetComponent<Button>().onClick.AddListener(delegate
        {
            ChangeWepen(wepen);
        });
        bt.transform.SetParent(content);
        bt.transform.localPosition = Vector3.zero;
        bt.transform.localScale = Vector3.one;


        wepenBtDic.Add(wepen.name, bt);
        wepens.Add(wepen);
    }
    //移除武器按键
    public void RemoveWepenBt(BaseWepen wepen)
    {
        string wepenBtName = wepen.name;
        if (!wepenBtDic.ContainsKey(wepenBtName))
        {
            return;
        }
        Destroy(wepenBtDic[wepenBtName]);

        wepenBtDic.Remove(wepenBtName);
        wepens.Remove(wepen);
    }


    //切换武器
    public void ChangeWepen(BaseWepen newWepen)
    {
        // A weapon that already has an owner sends nothing, so the request goes out only for
        // unowned weapons.
        if(newWepen.owener != null)
        {
            return;
        }
        if(player == null)
        {
            player = FindObjectOfType<CtrlCharacter>();
        }

        
        // The server is told this client's id plus the current and wanted weapon, both by name.
        MsgChangeWepen msgChangeWepen = new MsgChangeWepen();
        msgChangeWepen.id = GameMain.Instance.id;
        msgChangeWepen.curWepenName = player.myWepen.name;
        msgChangeWepen.toWepenName = newWepen.name;
        NetManager.Send(msgChangeWepen);
    }
}
