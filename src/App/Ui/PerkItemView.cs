/*
 * Draws a perk icon. A locked perk is shown with a grayscale material and an optional level label,
 * and PlayAddAnimation spawns a reveal effect that destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace App.Ui
{
    public class PerkItemView : MonoBehaviour
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private Image bgLevel;
        [SerializeField]
        private Material grayscaleMaterial;
        [SerializeField]
        private GameObject effect;

        public void SetImage(Sprite sprite)
        {
            image.sprite = sprite;
        }

        public void SetUnlocked(bool unlocked, string text)
        {
            // A null material restores the image's default UI material.
            image.material = unlocked ?  null : grayscaleMaterial;
            // Empty text hides both the label and its background.
            if (string.IsNullOrEmpty(text))
            {
                title.enabled = false;
                bgLevel.enabled = false;
            }
            else
            {
                title.enabled = true;
                bgLevel.enabled = true;
                title.text = text;
            }
        }

        /// <summary>
        /// This overload only clears the grayscale. The label keeps its current state.
        /// </summary>
        public void SetUnlocked()
        {
            image.material = null;
        }

        public IEnumerator PlayAddAnimation()
        {
            var effectGo = Root.Instance.Res.Instantiate(effect);
            // ignoreLayout keeps the effect, which is parented to the layout container, from being
            // arranged as another row item.
            effectGo.AddComponent<LayoutElement>().ignoreLayout = true;
            effectGo.transform.SetParent(this.transform.parent);
            effectGo.transform.SetAsLastSibling();
            // The world position is copied after reparenting, so the effect sits on top of this
            // icon.
            effectGo.transform.position = this.transform.position;
            effectGo.transform.localScale = Vector3.one;
            effectGo.GetComponent<AnimationHelpController>().OnEventWithString = delegate(string s)
            {
                // The effect destroys itself on the "finish" event, and other event strings are
                // ignored.
                if (s.Equals("finish")) Destroy(effectGo);
            };

            var canvas = effectGo.AddComponent<Canvas>();
            // Sorting is overridden so the effect draws on the UI_fg layer above the row.
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "UI_fg";

            Root.Instance.Sound.PlaySfx("ChestItemReveal");
            // The coroutine ends at once and does not wait for the effect to finish.
            yield break;
        }
    }
}
