using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技能按钮: bound to the player's first skill; a click fires it.
/// </summary>
public class SkillButton : MonoBehaviour
{
    public delegate void FireSkillDele(int index);
    public static FireSkillDele fireSkill;
    public SkillDate skillDate;

    public void Init()
    {
        Button button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (fireSkill != null)
        {
            fireSkill(0);
        }
    }
}
