/*
 * Static registry of per-player HUD items keyed by character id. Every character gets an HpInfo
 * bar, and characters other than the local player also get a PlayerMapInf name tag. Removal and
 * clearing destroy the objects and drop the entries. SetDieItem and HideDieItem toggle a Die child
 * on the hp bar and ignore unknown ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUiInfoManager
{

    private static Dictionary<string, PlayerMapInf> infors = new Dictionary<string, PlayerMapInf>();
    private static Dictionary<string, HpInfo> hps = new Dictionary<string, HpInfo>();

    public static void GenerateInfo(BaseCharacter character)
    {
        

        if (character.id != GameMain.Instance.id)
        {
            // The prefab is chosen by character index, so index 3 loads PlayerMapIf_3.
            PlayerMapInf mapInfo = Object.Instantiate(ResourceFactory<GameObject>.LoadResource("PlayerMapIf_"+ character.index)).AddComponent<PlayerMapInf>();
            mapInfo.transform.Find("Name").GetComponent<Text>().text = character.playerName;
            mapInfo.target = character.transform;
            
            
            infors.Add(character.id, mapInfo);
        }
        HpInfo hpInfo = Object.Instantiate(ResourceFactory<GameObject>.LoadResource("HpInfo")).
            AddComponent<HpInfo>();
        
        hpInfo.target = character;
        // Add throws on a repeated id, so a character can be generated only once until RemoveInfo
        // or ClearInfos removes it.
        hps.Add(character.id, hpInfo);
    }

    public static void ClearInfos()
    {
        foreach (string key in infors.Keys)
        {
            Object.Destroy(infors[key].gameObject);
        }
        infors.Clear();

        foreach (string key in hps.Keys)
        {
            Object.Destroy(hps[key].gameObject);
        }
        hps.Clear();
    }

    public static void RemoveInfo(string id)
    {
        // For the local player's id infors has no entry, so only the hp bar is removed.
        if (infors.ContainsKey(id))
            Object.Destroy(infors[id].gameObject);
        // hps holds every generated id, unlike infors, so an unknown id throws here.
        Object.Destroy(hps[id].gameObject);
        infors.Remove(id);
        hps.Remove(id);
    }
    public static void SetDieItem(string id)
    {
        if (!hps.ContainsKey(id))
        {
            return;
        }
            hps[id].transform.Find("Die").gameObject.SetActive(true);
    }
    public static void HideDieItem(string id)
    {
        if(!hps.ContainsKey(id))
        {
            return;
        }
            hps[id].transform.Find("Die").gameObject.SetActive(false);
    }
}
