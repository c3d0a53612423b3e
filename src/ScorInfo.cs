/*
 * Serializable record of one player's id and kill count.
 */
using UnityEngine;
[System.Serializable]
public class ScorInfo 
{
    public string id;
    public int killNumber;
}
