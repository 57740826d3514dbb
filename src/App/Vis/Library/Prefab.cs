/*
 * Exposes the serialized tag list through the IPrefab Tags property; the setter replaces the list
 * reference rather than copying entries.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Vis;

namespace App.Vis.Library
{
    public class Prefab : MonoBehaviour, IPrefab
    {
        [SerializeField]
        List<string> tags;

        #region IPrefab implementation

        public List<string> Tags
        {
            get
            {
                return tags;
            }
            set
            {
                tags = value;
            }
        }
        #endregion

    }
}
