/*
 * Looks up font styles by name in a FontDb. The FontDb is supplied either through Init or by
 * UpdateMe, which loads the FontDb prefab. GetFont returns the first style whose Name matches, or
 * null if none does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Ui.Fnt
{
    public class FontManager : MonoBehaviour, IUpdatable, IFontManager
    {
        private FontDb FontDb { get; set; }

        #region IFontManager

        public void Init(FontDb fontDb)
        {
            FontDb = fontDb;
        }

        /// <summary>
        /// Needs FontDb to be set by Init or UpdateMe beforehand.
        /// </summary>
        public FontStyle GetFont(string name)
        {
            return FontDb.Styles.Find(x => x.Name == name);
        }

        #endregion

        #region UpdatableMonoBehaviour implementation

        public IEnumerator UpdateMe()
        {
			yield return StartCoroutine(App.Root.Instance.Res.LoadPrefab("Prefabs/Ui/Fnt/FontDb", prefab =>
            {
                FontDb = prefab.GetComponent<FontDb>();
            },false));
        }

        #endregion
    }
}
