/*
 * Applies a named visual preset to one sprite. SetPreset gives the renderer its own copy of the
 * controller's material, swaps the sprite, and sets the object active or inactive according to the
 * entries whose Preset matches the name. Because the class runs in edit mode, Update keeps writing
 * the matching color entry into the material's _RMod, _GMod and _BMod floats every frame, in the
 * editor as well as in play. VisualPresetController assigns Controller and forwards preset changes
 * to every instance.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace App.Vis
{
    [ExecuteInEditMode]
    public class VisualPreset : MonoBehaviourGod
    {
        [SerializeField]
        public List<ColorVersion> colorVersion;

        [SerializeField]
        public List<SpriteVersion> spriteVersion;

        [SerializeField]
        public List<EnabledVersion> enabledVersion;

        private SpriteRenderer ren;
        /// <summary>
        /// Set by VisualPresetController.Init; SetPreset needs it because the material is copied
        /// from Controller.Material.
        /// </summary>
        public VisualPresetController Controller;

        /// <summary>
        /// Fetches the SpriteRenderer lazily, so calls made before Awake, such as in edit mode,
        /// still find it.
        /// </summary>
        private SpriteRenderer Ren
        {
            get
            {
                if (ren == null)
                {
                    Init();
                }
                return ren;
            }
        }

        private string preset;

        protected override void Awake()
        {
            Init();
        }

        public override void Init() 
        {
            ren = GetComponent<SpriteRenderer>();
        }

        public void SetPreset(string preset)
        {
            this.preset = preset;
            // The color step runs first so that the per-object material exists before Update
            // writes the color floats into it.
            SetColorPreset(preset);
            SetSpritePreset(preset);
            SetEnabledPreset(preset);
        }

        private void Update()
        {
            // Uses the field rather than Ren, so nothing is fetched here. With no preset set or no
            // matching color entry, the material is left untouched.
            if (ren != null && colorVersion != null && !string.IsNullOrEmpty(preset))
            {
                // FindIndex returns the first match, so among duplicate entries for one preset
                // only the first applies; names are compared as exact strings.
                int idx = colorVersion.FindIndex(x => x.Preset == preset);
                if(idx != -1)
                {
                    ColorVersion c = colorVersion[idx];
                    Ren.sharedMaterial.SetFloat("_RMod", c.Color.x);
                    Ren.sharedMaterial.SetFloat("_GMod", c.Color.y);
                    Ren.sharedMaterial.SetFloat("_BMod", c.Color.z);
                }
            }
        }

        void SetColorPreset(string preset)
        {
            if (Ren != null) 
            {
                // A new Material on each call means the floats written by Update affect only this
                // renderer, not others that use the controller's material.
                Ren.sharedMaterial = new Material(Controller.Material);
            }
        }

        void SetEnabledPreset(string preset)
        {
            if (enabledVersion != null)
            {
                int idx = enabledVersion.FindIndex(x => x.Preset == preset);
                if (idx != -1)
                {
                    // This may deactivate the object, which stops its Update until a later preset
                    // enables it again.
                    gameObject.SetActive(enabledVersion[idx].Enabled);
                }
            }
        }

        void SetSpritePreset(string preset)
        {
            if (spriteVersion != null && Ren != null)
            {
                int idx = spriteVersion.FindIndex(x => x.Preset == preset);
                if (idx != -1)
                {
                    Ren.sprite = spriteVersion[idx].Sprite;
                }
            }
        }



        /// <summary>
        /// Editable list entries pairing a preset name with the value to use; the color's x, y and
        /// z go to the red, green and blue modifiers.
        /// </summary>
        [System.Serializable]
        public class ColorVersion
        {
            public string Preset;
            public Vector3 Color;
        }

        [System.Serializable]
        public class SpriteVersion
        {
            public string Preset;
            public Sprite Sprite;
        }

        [System.Serializable]
        public class EnabledVersion
        {
            public string Preset;
            public bool Enabled;
        }
    }
}
