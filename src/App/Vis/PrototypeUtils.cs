/*
 * Looks up Prototype assets and their icons. Both search methods load the character and unit
 * prototype prefab lists through Paths on every call and take each prefab's Prototype component,
 * characters first. They then scan either for a matching custom data pair or for a star entry
 * whose battle visual has the same name as a given visual. The icon helpers load a UI prototype
 * prefab from a folder chosen by prototype type, falling back to a placeholder sprite.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Vis
{
    public static class PrototypeUtils
    {
        /// <summary>
        /// Pairs the matched prototype with the star count of the entry whose visual matched.
        /// </summary>
        public class PrototypeSearchResult
        {
            public Prototype Prototype;
            public int Stars;
        }

        public class VisualDetail
        {
            public string PrototypeId;
            public string Name;
            public string Id;
            public float Size;
        }

        /// <summary>
        /// Id comes from the prototype asset's name, Name from the visual object, and Size is the
        /// area of the visual's Box().
        /// </summary>
        public static VisualDetail CreateVisualDetail(Visual visual)
        {
            return new VisualDetail()
            {
                Id = visual.Prototype.name,
                Name = visual.name,
                Size = visual.Box().Area
            };
        }

        public static List<Prototype> FindPrototypesByCustomData(string key, string value)
        {
            List<Prototype> matched = new List<Prototype>();
            var characters = Paths.LoadPrefabList(Paths.CharacterPrototypePaths(), null);
            var units = Paths.LoadPrefabList(Paths.UnitPrototypesPaths(), null);

            // Sized for both lists up front, since every prefab contributes one entry.
            List<Prototype> prots = new List<Prototype>(characters.Count + units.Count);
            for (int i = 0; i < characters.Count; i++)
            {
                prots.Add(characters[i].GetComponent<Prototype>());
            }

            for (int i = 0; i < units.Count; i++)
            {
                prots.Add(units[i].GetComponent<Prototype>());
            }

            for (int i = 0; i < prots.Count; i++)
            {
                // An entry must match both key and value. A prototype is added once even if
                // several of its entries match.
                var find = prots[i].CustomDatas.Find(x => x.Key == key && x.Value == value);
                if ( find != null )
                {
                    matched.Add(prots[i]);
                }                
            }

            return matched;
        }

        public static PrototypeSearchResult FindPrototype(Visual visual)
        {
            var characters = Paths.LoadPrefabList(Paths.CharacterPrototypePaths(), null);
            var units = Paths.LoadPrefabList(Paths.UnitPrototypesPaths(), null);

            List<Prototype> prots = new List<Prototype>(characters.Count + units.Count);
            for (int i = 0; i < characters.Count; i++)
            {
                prots.Add( characters[i].GetComponent<Prototype>());
            }

            for (int i = 0; i < units.Count; i++)
            {
                prots.Add(units[i].GetComponent<Prototype>());
            }

            for (int i = 0; i < prots.Count; i++)
            {
                for (int j = 0; j < prots[i].Stars.Count; j++)
                {
                    // Star entries without a battle visual are logged and skipped rather than
                    // compared.
                    if (prots[i].Stars[j].BattleVisual == null)
                        Dbg.Log.Error("PrototypeUtils.FindPrototype() " + prots[i].name + " doesn't have visual prefab for " + prots[i].Stars[j].Stars + " stars");
                    else
                    {
                        // Matches by object name only. The first hit wins, in list order, with
                        // characters searched before units; null is returned when nothing matches.
                        if ( prots[i].Stars[j].BattleVisual.name == visual.name )
                        {
                            return new PrototypeSearchResult()
                            {
                                Prototype = prots[i],
                                Stars = prots[i].Stars[j].Stars
                            };
                        }
                    }                    
                }
            }
            return null;
        }

        public static Sprite GetPrototypeIcon(string id, int stars, PrototypeDefs.PrototypeType type = PrototypeDefs.PrototypeType.UNIT)
        {
            // The unit folder is the default. The type swaps the folder and the id is appended: id
            // "x" with SKILL loads "Prefabs/Battle/Skills/UiPrototypes/x".
            string assetPath = "Prefabs/Battle/Units/UiPrototypes/";
            if (type == PrototypeDefs.PrototypeType.SKILL)
            {
                assetPath = "Prefabs/Battle/Skills/UiPrototypes/";
            }
            else if (type == PrototypeDefs.PrototypeType.CONSUMABLE)
            {
                assetPath = "Prefabs/Battle/Consumables/UiPrototypes/";
            }
            var prefab = Root.Instance.Res.LoadPrefab(assetPath + id);
            if (prefab == null)
            {
                // A missing prefab yields the placeholder sprite instead of a null icon.
                return GetPlaceholderIcon();
            }
            return prefab.GetComponent<UiPrototype>().GetUiVisual(stars);
        }

        public static Sprite GetPlaceholderIcon()
        {
            return Root.Instance.Res.Load<Sprite>("Sprites/Items/Placeholder/item_placeholder");
        }

        public static GameObject GetPlaceholderPrototype()
        {
            return Root.Instance.Res.Load<GameObject>("Prefabs/Battle/Units/Prototypes/placeholder");
        }
    }
}
