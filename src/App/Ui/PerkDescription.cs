/*
 * Fills a perk popup with a title, a description and an icon passed in by the caller.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class PerkDescription : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private Image image;

        public void Init(string name, string description, Sprite sprite)
        {
            title.text = name;
            this.description.text = description;
            image.sprite = sprite;
        }
    }
}
