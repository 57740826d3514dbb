/*
 * Applies text, font style and color to whichever of a Unity Text and a TextMesh exist on the same
 * GameObject. Init must run before the setters have any effect, because they skip components that
 * aren't cached. RefreshFontStyle re-runs Init and reapplies the style. The color comes from the
 * custom FontColor when KeepCustomColor is set, and from the style's own color otherwise.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Lib.Ui.Fnt;
using FontStyle = Lib.Ui.Fnt.FontStyle;

namespace Lib.Ui
{
    public class TextExt : Core.MonoBehaviourGod
    {
        public string TextId;

        public bool KeepCustomColor;

        public bool CapitalLetters;

        #region Inspector

        [SerializeField]
        private FontStyle fontStyle;

        public FontStyle FontStyle
        {
            get { return fontStyle; }
            // Assigning through the property applies the style to the components at once, unlike
            // editing the serialized field.
            set { SetFontStyle(value); }
        }

        [SerializeField]
        private FontColor fontColor;

        public FontColor FontColor
        {
            get { return fontColor; }
            set { SetFontColor(value); }
        }

        #endregion

        #region MonoBehaviourGod implementation

        private Text Text { get; set; }

        private TextMesh TextMesh { get; set; }

        public override void Init()
        {
            Text = GetComponent<Text>();
            TextMesh = GetComponent<TextMesh>();
        }

        #endregion

        #region Get/Set methods

        public void SetText(string text)
        {
            if (Text != null)
            {
                if (CapitalLetters)
                {
                    // ToUpper uses the current culture. Example: "play" is shown as "PLAY".
                    Text.text = text.ToUpper();
                }
                else
                {
                    Text.text = text;
                }
            }
            if (TextMesh != null)
            {
                if (CapitalLetters)
                {
                    TextMesh.text = text.ToUpper();
                }
                else
                {
                    TextMesh.text = text;
                }
            }
        }

        public void SetFontColor(FontColor color)
        {
            fontColor = color;
            // If the chosen source is null, the color is left unchanged. KeepCustomColor with no
            // fontColor doesn't fall back to the style's color.
            if (KeepCustomColor && fontColor != null)
            {
                if (Text != null)
                {
                    Text.color = fontColor.Color;
                }
                if (TextMesh != null)
                {
                    TextMesh.color = fontColor.Color;
                }
            }
            else if (!KeepCustomColor && fontStyle != null)
            {
                if (Text != null)
                {
                    // The style's color is itself a FontColor component, so its Color field is
                    // read.
                    Text.color = fontStyle.Color.Color;
                }
                if (TextMesh != null)
                {
                    TextMesh.color = fontStyle.Color.Color;
                }
            }
        }

        public void SetFontStyle(FontStyle style)
        {
            fontStyle = style;
            // A null style is still stored, but the components keep their previous font settings.
            if (Text != null && style != null)
            {
                Text.font = style.Font;
                Text.fontSize = style.FontSize;
                // Called after fontStyle is updated, so with KeepCustomColor off the color follows
                // the new style.
                SetFontColor(fontColor);
                Text.lineSpacing = style.LineSpacing;
                Text.fontStyle = style.Style;
            }
            if (TextMesh != null && style != null)
            {
                TextMesh.font = style.Font;
                TextMesh.fontSize = style.FontSize;
                SetFontColor(fontColor);
                TextMesh.lineSpacing = style.LineSpacing;
                TextMesh.fontStyle = style.Style;
            }
        }

        public void RefreshFontStyle()
        {
            // Re-fetches the components first, so this works even if Init hasn't run yet.
            Init();
            SetFontStyle(fontStyle);
        }

        public void ClearText()
        {
            // Clears TextId as well as the displayed text.
            TextId = string.Empty;
            SetText(string.Empty);
        }

        #endregion
    }
}
