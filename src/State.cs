/*
 * Character states; Bullet sends no damage when an enemy's curState is die.
 */
using UnityEngine;


//角色状态
public enum State
{
    idel,
    running,
    atk,
    die,
    getHit,
}
