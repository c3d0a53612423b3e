/*
 * When an enemy touches this collider, reports that enemy's death to the server. Only the client
 * whose id matches the character the monster targets sends the message.
 */
using UnityEngine;

public class MapBotton : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.transform.tag == "Enemy")
        {
            BaseMonster baseMonster = collision.transform.GetComponent<BaseMonster>();
            MsgEnmyDie msgEnmyDie = new MsgEnmyDie();

            msgEnmyDie.id = baseMonster.target.GetComponent<BaseCharacter>().id;
            msgEnmyDie.index = baseMonster.index;
            if(GameMain.Instance.id != msgEnmyDie.id)
            {
                return;
            }
            NetManager.Send(msgEnmyDie);
        }
    }
}
