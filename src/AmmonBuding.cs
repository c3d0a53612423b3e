/*
 * Refills ammunition for a character standing in this trigger zone. A Player-tagged collider with
 * a CtrlCharacter starts a coroutine that adds 60 to myAmoon about once per second, and leaving
 * the zone clears the tracked character, which ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmmonBuding : MonoBehaviour
{
    CtrlCharacter ctrlCharacter;
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            // Only the local player is refilled; another player entering leaves its refill running.
            CtrlCharacter character = other.transform.GetComponent<CtrlCharacter>();
            if (character == null)
            {
                return;
            }
            ctrlCharacter = character;
            StartCoroutine(AddAmmon());

        }
    }

    void OnTriggerExit(Collider other)
    {
        // Only the character currently being refilled clears the field when it leaves.
        if (other.transform.tag == "Player" && other.transform.GetComponent<CtrlCharacter>() == ctrlCharacter)
        {
            ctrlCharacter = null;

        }
    }
    public IEnumerator AddAmmon()
    {
        float timer = 0;
        float cd = 1;
        while (ctrlCharacter != null)
        {
            timer += Time.deltaTime;
            if (timer > cd)
            {
                if (ctrlCharacter == null)
                {
                    break;
                }

                // The cap is checked before adding, so the total can pass 2000: 1980 becomes 2040,
                // and nothing more is added after that.
                if (ctrlCharacter.myAmoon < 2000)
                {

                    ctrlCharacter.myAmoon += 60;
                }
                
                timer = 0;
                Debug.Log("addammon");
            }
            yield return null;
        }
    }
}
