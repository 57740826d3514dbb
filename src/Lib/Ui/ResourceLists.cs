/*
 * Holds inspector-filled lists of UI prefabs, materials and named sprite lists, and finds entries
 * by name with a linear search; the first match wins and a missing name gives null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Ui
{
    /// <summary>
    /// Shared UI resources (prefabs, materials, named sprite lists) held by the UiResources prefab
    /// and looked up by name.
    /// </summary>
    public class ResourceLists : MonoBehaviour
    {
        [Serializable]
        public class SpriteList
        {
            public string Name;
            public List<Sprite> Sprites;
        }

        public List<GameObject> GameObjects;
        public List<Material> Materials;
        public List<SpriteList> SpriteLists;

        public GameObject GetGameObjectRes(string name)
        {
            // Matches Unity object names exactly, including case.
            return GameObjects.Find(x => x.name == name);
        }

        public Material GetSharedMaterial(string name)
        {
            return Materials.Find(x => x.name == name);
        }

        public List<Sprite> GetList(string name)
        {
            SpriteList list = SpriteLists.Find(x => x.Name == name);
            return list != null ? list.Sprites : null;
        }

        public Sprite GetSprite(string listName, string spriteName)
        {
            List<Sprite> list = GetList(listName);
            // Null when either the list or the sprite is not found.
            return list != null ? list.Find(x => x.name == spriteName) : null;
        }
    }
}
