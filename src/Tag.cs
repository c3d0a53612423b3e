/*
 * Tag names compared with GameObject.tag, such as SkillMissle's check against Tag.enemy; each
 * value must match a project tag exactly, including case.
 */
using UnityEngine;

public class Tag
{
    public  const string player = "Player";
    public const string touchAear = "TouchAear";
    public const string enemy = "Enemy";
    public const string buding = "Buding";
    public const string metal = "Metal";

    public const string head = "Head";
    public const string shoulder = "shoulder";
    public const string elbow = "elbow";
    public const string body = "body";
    public const string leg = "leg";
    public const string foot = "foot";

    public const string groundItem = "GroundItem";
    public const string inHand = "InHand";
}
