/*
 * Shows one character's health bar in the HUD slot matching the character's index. Start moves it
 * into that slot and fills in the name and number icon, and each frame sets the bar's fill to
 * current hp over maximum hp.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpInfo : MonoBehaviour
{

    Image hpImage;
    public BaseCharacter target;
    public float fillAmount;

    private void Start()
    {
        // The slot path ends with target.index, so index 2 uses .../Index2. target must be
        // assigned before Start runs.
        Transform parent = GameObject.Find("Root/Canvas/Panel/UiIcon/PlayrsHpInfo/Index" + target.index).transform;
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        Text name = transform.Find("NameText").GetComponent<Text>();
        Image number = transform.Find("NumberImage").GetComponent<Image>();
        hpImage = transform.Find("HpImage").GetComponent<Image>();
        name.text = target.playerName;
        number.sprite = ResourceFactory<Sprite>.LoadResource("number_" + target.index);
        
    }

    private void Update()
    {
        hpImage.fillAmount = target.curHp / target.hp;
    }
    
}
