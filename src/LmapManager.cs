/*
 * Static registry of minimap markers: one per player keyed by id and one per enemy keyed by
 * monster index. The local player's marker is a plain LmapNumber, which also scrolls the map to
 * keep itself centred. Other players get LmapNumberSync, which only moves. ClearLmap destroys
 * every marker and empties both dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

public class LmapManager : MonoBehaviour
{
    public static Dictionary<string, LmapNumber> numbers = new Dictionary<string, LmapNumber>();
    public static Dictionary<int, LmapEnmysIdent> enmyIdens = new Dictionary<int, LmapEnmysIdent>();

    static LmapNumber myNumber;
    public static void ClearLmap()
    {
 
        foreach (string key in numbers.Keys)
        {
            Destroy(numbers[key].gameObject);
        }
        numbers.Clear();

        foreach (int key in enmyIdens.Keys)
        {
            Destroy(enmyIdens[key].gameObject);
        }
        enmyIdens.Clear();
    }

    public static void GeneratNumber(BaseCharacter character)
    {
        GameObject objPr = ResourceFactory<GameObject>.LoadResource("Lmap_Player" + character.index);
        GameObject obj = Instantiate(objPr);
        LmapNumber lmapNumber = null;

        if (character.id == GameMain.Instance.id)
        {
            lmapNumber = obj.AddComponent<LmapNumber>();

            myNumber = lmapNumber;
        }
        else
        {
            lmapNumber = obj.AddComponent<LmapNumberSync>();
           
        }
        lmapNumber.target = character.transform;
        // Dictionary.Add throws on a repeated id, so a character must be removed before it is
        // generated again.
        numbers.Add(character.id, lmapNumber);
    }
    public static void GenerateEnmyIdent(BaseMonster enmy)
    {
        GameObject obj = Instantiate(ResourceFactory<GameObject>.LoadResource("Lmap_Enmy"));
        LmapEnmysIdent enmyIdent = obj.AddComponent<LmapEnmysIdent>();
        enmyIdent.target = enmy.transform;
        enmyIdens.Add(enmy.index, enmyIdent);
    }

    public static void RemoveEnmyIdent(int index)
    {
        // An index that was never generated throws KeyNotFoundException from the indexer.
        Destroy(enmyIdens[index].gameObject);
        enmyIdens.Remove(index);
    }
    public static void RemoveNumber(string id)
    {
        Destroy(numbers[id].gameObject);
        numbers.Remove(id);
    }
}
