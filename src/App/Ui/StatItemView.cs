/*
 * Drives one stat row in the UI: a title, the current value, an optional signed upgrade delta,
 * left and right icons and a background. Awake finds the delta text and the value text in the
 * child hierarchy, so it must run before SetValues. SetValues records whether the main value text
 * changed, and callers can read HasValueChanged to decide whether to call PlayNewValueEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace App.Ui {
    public class StatItemView : MonoBehaviour {

        [SerializeField]
        private TextMeshProUGUI title;

        [SerializeField]
        private Image rightIcon;

        private TextMeshProUGUI value;

        [SerializeField] 
        private Image leftIcon;

        private TextMeshProUGUI upgradedValue;
        private Animator newValueEffect;
        private bool mainValueChanged;

        private void Awake() {
            // Expects a direct child named "UpgradedText" that carries both the delta text and the
            // Animator, with the value text as its first child.
            GameObject upgradedTextObj = transform.FindChild("UpgradedText").gameObject;
            upgradedValue       = upgradedTextObj.GetComponent<TextMeshProUGUI>();
            newValueEffect      = upgradedTextObj.GetComponent<Animator>();
            
            var valueObject  = upgradedValue.transform.GetChild(0).gameObject;
            value = valueObject.GetComponent<TextMeshProUGUI>();
        }
        
        public bool IsActive() {
            return this.gameObject.activeSelf;
        }

        public void SetActive(bool show) {
            this.gameObject.SetActive(show);
        }

        public bool HasValueChanged {
            get { return mainValueChanged; }
        }
        
        public void SetTitle(string text) {
            title.text = text;
        }

        public void SetValues(params string[] values) {
            // Compares before overwriting, so HasValueChanged reflects only the latest call; an
            // empty array throws here.
            mainValueChanged  = !value.text.Equals(values[0]);
            value.text        = values[0];
            
            string upgraded  = null;
            
            // Only exactly two values produce a delta; extra values are ignored.
            if (values.Length == 2) {
                // For example, "3" becomes " +3", "-2" stays " -2", and "0" becomes " +0", which
                // is hidden below; text that is not a number makes float.Parse throw.
                string upgradedText = float.Parse(values[1]) < 0 ? string.Format(" {0}",values[1]) : string.Format(" +{0}",values[1]);
                
                if (!upgradedText.Equals(" +0")) {
                    upgraded = upgradedText;
                }
            }

            if (!string.IsNullOrEmpty(upgraded)) {
                upgradedValue.enabled = true;
                upgradedValue.text = upgraded;
            } else {
                upgradedValue.enabled = false;
            }
        }

        public void SetRightIcon(Sprite sprite) {
            // A null sprite hides the icon's GameObject instead of showing an empty image.
            rightIcon.gameObject.SetActive(sprite != null);
            rightIcon.sprite = sprite;
        }

        public void SetLeftIcon(Sprite sprite) {
            leftIcon.gameObject.SetActive(sprite != null);
            leftIcon.sprite = sprite;
        }

        public void ShowBackground(bool show) {
            // Needs an Image component on this same GameObject.
            this.GetComponent<Image>().enabled = show;
        }
        
        public void PlayNewValueEffect() {
            // "play" must match the trigger parameter defined in the Animator.
            newValueEffect.SetTrigger("play");
        }
    }
}
