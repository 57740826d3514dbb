/*
 * Collects every VisualPreset below this object, links each back to this controller, and
 * broadcasts a preset name to all of them through SetPreset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Vis
{
    public class VisualPresetController : MonoBehaviour
    {
        [SerializeField]
        public List<string> PresetTypes;

        [SerializeField]
        public Material Material;

        public VisualPreset[] presetsComponents;

        public void Init()
        {
            // Inactive children are included, so objects hidden by one preset still receive the
            // next one and can be re-enabled.
            presetsComponents = gameObject.transform.GetComponentsInChildren<VisualPreset>(true);
            Array.ForEach(presetsComponents, x => x.Controller = this);
        }

        void Awake()
        {
            Init();
        }

        /// <summary>
        /// PresetTypes is created on first use. Duplicates are appended as they are, and SetPreset
        /// does not consult the list.
        /// </summary>
        public void AddPreset(string preset)
        {
            if (PresetTypes == null) 
            {
                PresetTypes = new List<string>();
            }
            PresetTypes.Add(preset);
        }

        public void SetPreset(string preset)
        {
            // Relies on presetsComponents, which Init fills and Awake calls.
            Array.ForEach(presetsComponents, x => x.SetPreset(preset));
        }
    }
}
