/*
 * Fills one perk row of a card's skill list: the icon is loaded by perk Id with a placeholder
 * fallback, and the name and description are localized. For a perk the card lacks, the row gets
 * the grayscale material and shows an unlock-level text in place of the description. Rows
 * alternate a background by index, and SetRarity tints that background only on even rows, so it
 * must run after Init.
 */
using App.Db;
using App.Vis;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class CardSkillItem : MonoBehaviour
    {
        [SerializeField] Image imgSkillIcon;
        [SerializeField] Image imgBg;
        [SerializeField] Text lblName;
        [SerializeField] Text lblDesc;
        [SerializeField] Material nextNewPerkMat;

        bool isEven;

        public void Init(PerkDefinition perk, int index, bool owned, int unlockAt)
        {
            //Set Icon
            Sprite icon = Root.Instance.Res.Load<Sprite>("Sprites/Perks/" + perk.Id);
            if (icon == null)
            {
                icon = PrototypeUtils.GetPlaceholderIcon();
            }
            imgSkillIcon.sprite = icon;

            //Set Name
            lblName.text = Root.Instance.Text.GetText(perk.Name);

            //Set Description
            lblDesc.text = Root.Instance.Text.GetText(perk.Description);

            if (!owned)
            {
                // set grayscale color
                imgSkillIcon.material = nextNewPerkMat;

                // get description of locked perk 
                lblDesc.text = Root.Instance.Text.GetText("STR_UNLOCKS_AT") + " " + unlockAt;
            }

            // Indexes 0, 2 and 4 show the background, while 1 and 3 hide it.
            isEven = index % 2 == 0;
            imgBg.enabled = isEven;
        }

        public void SetRarity(CardView.RarityVisualDef rarityDef)
        {
            if (isEven)
            {
                imgBg.color = rarityDef.Color;
            }
        }
    }
}
