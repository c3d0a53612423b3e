/*
 * Owns the skill list. Start maps each skill's name to a public method of this class named by
 * methName. GetSkillDate runs that method to fill in the skill's target, then FireSkill spawns the
 * skill's prefab from the pool, hands it the data and starts its cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    

    public SkillDate[] skillDates;
    private Dictionary<string,MethodInfo> skillPrs=new Dictionary<string, MethodInfo>();
    private static SkillDate handeSkilldate;

    void Start()
    {
        for (int i = 0; i < skillDates.Length; i++)
        {
            string methName = skillDates[i].methName;
            MethodInfo method = typeof(SkillManager).GetMethod(methName);
            // Add throws on a duplicate skill name, and a methName with no matching public method
            // stores null.
            skillPrs.Add(skillDates[i].name,method);
        }
    }


    public void FireSkill(SkillDate skillDate)
    {
        GameObject skillPres = ResourceFactory<GameObject>.LoadResource(skillDate.name);
        GameObject skill = GameObjectPool.instance.CreatObject(skillDate.name, skillPres, new Vector3(0, 300, 0), Quaternion.identity);
        skill.GetComponent<BaseSkill>().Init(skillDate);

        StartCoroutine(StratReCd(skillDate));

    }

    public SkillDate GetSkillDate(int index)
    {
        SkillDate skillDate = skillDates[index];
        object[] para = {skillDate};
        // Invoked with a null instance, so mapped methods must be static.
        skillPrs[skillDate.name].Invoke(null, para);
        return skillDates[index];
    }


    public IEnumerator StratReCd(SkillDate skillDate)
    {
        Debug.Log("start coding");
        // curCd counts down by frame time from cd and ends at exactly 0.
        skillDate.curCd = skillDate.cd;
        while (skillDate.curCd>0)
        {
            Debug.Log("coding...");
            Debug.Log(skillDate.curCd);
            skillDate.curCd -= Time.deltaTime;
            yield return null;
        }
        skillDate.curCd = 0;
        
    }

    #region SkillDele

    //missDelegate
    public static void MissDele(SkillDate skillDate)
    {
        RaycastHit hit;

        // Casts from the screen centre up to the skill's range against the bulletTarg layer only;
        // on a miss, target keeps its earlier value.
        if (Physics.Raycast( Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2)), out hit, skillDate.distance,LayerMask.GetMask("bulletTarg")))
        {
           skillDate.target = hit.point;
        }
       

    }

    //AdhpDele

    public static void AdHpDele(SkillDate skillDate)
    {
        
    }
    #endregion
}
