/*
 * Per-skill data: SkillManager looks skills up by name, counts curCd down from cd and fills target
 * before firing.
 */
using System;
using UnityEngine;

    [Serializable]
    public  class SkillDate
    {
        public Vector3 target;
        public string name;
        public float cd;
        public float curCd;
        public float distance;
        public BaseCharacter belongTo;
        public string methName;
        public string discrip;
    }
