/*
 * Holds inspector-set data describing one prototype: battle and UI visuals per star count,
 * key/value custom data, sound lists, effect prefabs and per-state effects. The lookup helpers
 * search these lists by key or star count. GetBattleVisual falls back to another star entry when
 * the requested one is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace App.Vis
{
    public class Prototype : MonoBehaviour
    {
        [Serializable]
        public class StarsVisual
        {
            public int Stars;
            public GameObject BattleVisual;
            public Sprite UiVisual;
        }

        [Serializable]
        public class CustomData
        {
            public string Key;
            public string Value;
        }

        [Serializable]
        public class StateEffect
        {
            public string State;
            public string TransformName;
            public GameObject EffectPrefab;
        }

        public string VisualPreset;

        public List<CustomData> CustomDatas;
        public List<StarsVisual> Stars;

        public List<AudioClip> AttackSfx;
        public List<AudioClip> ImpactSfx;
        public List<AudioClip> DeathSfx;
        public List<AudioClip> SummonSfx;

        public GameObject Projectile;
        public GameObject AttackEffect;
        public GameObject ImpactEffect;
        public GameObject SummonEffect;
        public GameObject AbilityEffect;
        public GameObject HealthBar;

        public DestructionComponent DestructionComponent;

        public bool DontUseGroundTouchEffect = false;
        public bool UseHealthBar = false;

        public List<StateEffect> StateEffects;

        public CustomData GetCustomData(string key)
        {
            // Returns the first entry with this key, or null when none has it.
            return CustomDatas.Find(x => x.Key == key);
        }

        public GameObject GetBattleVisual(int stars = 1)
        {
            var s = Stars.Find(x => x.Stars == stars);
            if (s == null)
            {
                Dbg.Log.Warning( string.Format("Prototype.GetBattleVisual() {0} no star definition {1} found! ", name, stars));
                // Falls back to the first entry that has a battle visual. For example, a request
                // for 3 stars against entries for 1 and 2 stars uses the 1-star visual.
                s = Stars[ Stars.FindIndex( x => x.BattleVisual != null )];
                Dbg.Log.Warning(string.Format("Prototype.GetBattleVisual() using {0} version", s.Stars));
            }
            return s.BattleVisual;
        }

        public Sprite GetUiVisual(int stars)
        {
            // Expects an entry for the requested star count; unlike GetBattleVisual, there is no
            // fallback here.
            return Stars.Find(x => x.Stars == stars).UiVisual;
        }
    }
}
