/*
 * Trigger that feeds ItemListContent. Entering a GroundItem adds its weapon button, and leaving a
 * GroundItem or InHand object removes that button.
 */
using UnityEngine;

public class SelectGroundItem : MonoBehaviour
{
    ItemListContent itemContent;
    void Start()
    {
        itemContent = GameObject.Find("Root/Canvas/Panel/UiItemPanel").GetComponent<ItemListContent>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "GroundItem")
        {
            // The lookup is repeated in case the trigger fires before Start has run.
            if (itemContent == null)
            {
                itemContent = GameObject.Find("Root/Canvas/Panel/UiItemPanel").GetComponent<ItemListContent>();
            }
            itemContent.AddWepenBt(other.transform.GetComponent<BaseWepen>());
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "GroundItem"|| other.transform.tag == "InHand")
        {
            // Objects with these tags but no BaseWepen are skipped and never passed to
            // RemoveWepenBt.
            BaseWepen baseWepen =other.GetComponent<BaseWepen>();
            if(baseWepen == null)
            {
                return;
            }
            itemContent.RemoveWepenBt(baseWepen);
        }
    }

}
