/*
 * Asset holding the chest detail popup prefab and a background color for each state. Get returns
 * the first Set matching a state, or null if none does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Ui
{
    public class ChestSlotSettings : ScriptableObject
    {
        public GameObject ChestDetailPrefab;

        public List<Set> Sets;

        public Set Get(CRArenaDefs.ChestSlotState state)
        {
            return Sets.Find(x => x.State == state);
        }

        [System.Serializable]
        public class Set
        {
            public CRArenaDefs.ChestSlotState State;
            public Color BackgroundColor;
        }
    }
}
