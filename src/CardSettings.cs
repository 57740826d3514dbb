/*
 * Scene component that maps rarity names to frame and background colors. GetRaritySettings returns
 * the first entry whose Name matches exactly, or null when none does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardSettings : MonoBehaviour
{
    [SerializeField] private List<RaritySettings> RarityDef;

    public RaritySettings GetRaritySettings(string rarity)
    {
        return RarityDef.Find(x => x.Name == rarity);
    }

    [Serializable]
    public class RaritySettings
    {
        public string Name;
        public Color Frame;
        public Color Background;
    }
}
