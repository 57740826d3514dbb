/*
 * Shows the stat block of a card's detail page: text fields addressed by string name, upgrade-gain
 * labels, rarity-colored lines, and tooltips on the stat icons. Loaders write values through
 * SetValue and SetUpgrade. The card's SetRarity picks the spell layout or the unit layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lib.Res;
using Lib.Ui;
using App.Db;
using App.Vis;
namespace App.Ui
{
   public class CardDetailInfo : MonoBehaviour
   {
      [SerializeField]
      private Image[] rarityColoredLines;

      [SerializeField]
      private Image[] spellRarityColoredLines;

      [SerializeField]
      private Text faction;

      [SerializeField]
      private Text rarity;

      [SerializeField]
      private Text classTxt;

      [SerializeField]
      private Text hp;

      [SerializeField]
      private Text attack;

      [SerializeField]
      private Text attackSpeed;

      [SerializeField]
      private Text moveSpeed;

      [SerializeField]
      private Text className;

      [SerializeField]
      private Text cooldown;

      /// <summary>
      /// Public, unlike the other fields, because the loader sets the class icon sprite on it
      /// directly.
      /// </summary>
      [SerializeField]
      public Image classImg;

      [SerializeField]
      private GameObject hpIcon;

      [SerializeField]
      private GameObject classIcon;

      [SerializeField]
      private GameObject attackSpeedIcon;

      [SerializeField]
      private GameObject movementSpeedIcon;

      [SerializeField]
      private GameObject damageIcon;

      [SerializeField]
      private GameObject cooldownIcon;

      [SerializeField]
      private GameObject pnlHP;

      [SerializeField]
      private GameObject pnlSpeed;

      [SerializeField]
      private Text attackUpgrade;

      [SerializeField]
      private Text hpUpgrade;

      /// <summary>
      /// Tooltips are attached when the object wakes; each further SetTooltips call adds another
      /// TooltipController to every icon.
      /// </summary>
      private void Awake()
      {
         SetTooltips();
      }

      /// <summary>
      /// Spells hide the HP and speed panels and color the spell lines. Other units show both
      /// panels, switch the spell lines off and color the regular lines.
      /// </summary>
      public void SetRarity(CardView.RarityVisualDef rarityDef, string unitType)
      {
         if (unitType.Equals("Spell"))
         {
            pnlHP.SetActive(false);
            pnlSpeed.SetActive(false);
            Array.ForEach(spellRarityColoredLines, delegate (Image x)
            {
               x.enabled = true;
               x.color = rarityDef.Color;
            });
         }
         else
         {
            pnlHP.SetActive(true);
            pnlSpeed.SetActive(true);
            Array.ForEach(spellRarityColoredLines, delegate (Image x)
            {
               x.enabled = false;
            });
            Array.ForEach(rarityColoredLines, delegate (Image x)
            {
               x.enabled = true;
               x.color = rarityDef.Color;
            });
         }
      }

      /// <summary>
      /// Shows "+value" only when value parses as an integer above zero. Null, empty, non-numeric,
      /// zero or negative values hide the label; for example "5" shows "+5" and "-2" hides it.
      /// Names other than "attack" and "hp" are ignored.
      /// </summary>
      public void SetUpgrade(string name, string value)
      {
         int result = 0;
         // TryParse leaves result at 0 on failure, so unparsable text falls into the hiding
         // branch.
         int.TryParse(value, out result);
         if (name == "attack")
         {
            if (!string.IsNullOrEmpty(value) && result > 0)
            {
               attackUpgrade.gameObject.SetActive(true);
               attackUpgrade.text = "+" + value;
            }
            else
            {
               attackUpgrade.gameObject.SetActive(false);
            }
         }
         else if (name == "hp")
         {
            if (!string.IsNullOrEmpty(value) && result > 0)
            {
               hpUpgrade.gameObject.SetActive(true);
               hpUpgrade.text = "+" + value;
            }
            else
            {
               hpUpgrade.gameObject.SetActive(false);
            }
         }
      }

      /// <summary>
      /// Names must match exactly; an unknown or misspelt name changes nothing.
      /// </summary>
      public void SetValue(string name, string value)
      {
         if (name == "faction")
         {
            faction.text = value;
         }
         else if (name == "rarity")
         {
            rarity.text = value;
         }
         else if (name == "attack")
         {
            attack.text = value;
         }
         else if (name == "attackSpeed")
         {
            attackSpeed.text = value;
         }
         else if (name == "moveSpeed")
         {
            moveSpeed.text = value;
         }
         else if (name == "cooldown")
         {
            cooldown.text = value;
         }
         else if (name == "hp")
         {
            hp.text = value;
         }
         else if (name == "className")
         {
            className.text = value;
         }
      }

      public void SetTooltips()
      {
         ITextManager text = Root.Instance.Text;
         hpIcon.AddComponent<TooltipController>().SetText(text.GetText("STR_HEALTH"));
         damageIcon.AddComponent<TooltipController>().SetText(text.GetText("STR_DAMAGE"));
         classIcon.AddComponent<TooltipController>().SetText(text.GetText("STR_CLASS"));
         attackSpeedIcon.AddComponent<TooltipController>().SetText(text.GetText("STR_ATTACK_SPEED"));
         movementSpeedIcon.AddComponent<TooltipController>().SetText(text.GetText("STR_MOVEMENT_SPEED"));
         cooldownIcon.AddComponent<TooltipController>().SetText(text.GetText("STR_COOLDOWN"));
      }
   }
}
