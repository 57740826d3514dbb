/*
 * Stores a user's avatar customization: a body id, a map from sprite name to chosen option index,
 * and the profile photo as both a URL and a loaded sprite.
 */
namespace App.Usr.Data
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CustomizationConfig
    {
        #region CONSTRUCTORS

        public CustomizationConfig()
        {
            // SpriteOptions starts empty so lookups work before any option is set; the public
            // setter can still replace it.
            SpriteOptions = new Dictionary<string, int>();
        }

        #endregion

        #region PROPERTIES

        public string BodyId { get; set; }
        public Dictionary<string, int> SpriteOptions { get; set; }
        public string ProfilePhotoUrl { get; set; }

        public Sprite ProfilePhoto { get; set; }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns -1 for a sprite with no stored option, which keeps an unset sprite distinct from
        /// a choice of index 0.
        /// </summary>
        public int GetCustomSpriteIndex(string sprite)
        {
            int selected;
            if (SpriteOptions.TryGetValue(sprite, out selected) == false)
            {
                selected = -1;
            }

            return selected;
        }

        #endregion
    }
}
