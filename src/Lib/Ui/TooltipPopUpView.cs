/*
 * Sets the tooltip label text, widening the label to a preferred width of 300 when any line has at
 * least MaxCharsInRow characters; null or empty text leaves the label unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Lib.Ui
{
    public class TooltipPopUpView : MonoBehaviour
    {
        [SerializeField]
        UnityEngine.UI.Text lblText;

        public int MaxCharsInRow = 25;

        public void Init(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                string[] textParts = text.Split('\n');
                for (int i = 0; i < textParts.Length; i++)
                {
                    if (textParts[i].Length >= MaxCharsInRow)
                    {
                        lblText.GetComponent<LayoutElement>().preferredWidth = 300;
                        break;
                    }
                }
                lblText.text = text;
            }
        }
    }
}
