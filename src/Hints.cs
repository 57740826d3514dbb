/*
 * Looks up hint id lists by group name. An unknown name gets a new empty list, while a found group
 * returns its stored list itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hints : MonoBehaviour
{
    [Serializable]
    public class HintGroup
    {
        public string Name;
        public List<string> HintIds;
    }

    [SerializeField]
    public List<HintGroup> HintGroups;

    public List<string> GetHints(string groupName)
    {
        HintGroup hg = HintGroups.Find(x => x.Name == groupName);
        return hg != null ? hg.HintIds : new List<string>();
    }
}
