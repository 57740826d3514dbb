/*
 * Opens a tutorial hint window. The string parameter selects one of seven hint sprites together
 * with its localized description, and both are passed to the view. The OK button is wired to close
 * the window by its own Name. An id that matches none of the seven still opens the window, with a
 * null sprite and an empty description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Db;
using App.Ui;

namespace App.Ui
{
     public class TutV2HintController : WindowController 
    {        
        [SerializeField]
        private Sprite imgRangedHint;
        [SerializeField]
        private Sprite imgTankHint;
        [SerializeField]
        private Sprite imgSpellHint;
        [SerializeField]
        private Sprite imgHealerHint;
        [SerializeField]
        private Sprite imgBoomziHint;
        [SerializeField]
        private Sprite imgBarrelHint;
        [SerializeField]
        private Sprite imgMortarHint;

        private TutV2HintView hintView;       

        /// <summary>
        /// View must already be a TutV2HintView, because hintView is taken from it by cast and used
        /// at once.
        /// </summary>
        public override void Init(object param)
        {
			hintView = View as TutV2HintView;

            // A non-string param becomes null, and GetHint then throws on hintId.Equals.
            string hintId = param as string;
            string desc = String.Empty;

            var hint = GetHint(hintId, out desc);
                        			
			hintView.Init(desc, hint);	
			
			hintView.BtnOK.BackKeyClick = true;	
			hintView.BtnOK.InjectUiContext(Context);	
			hintView.BtnOK.onClick.AddListener(() => {
				Context.WindowManager.CloseWindow(Name);
			});			
		}

        /// <summary>
        /// Matches the id case-sensitively against fixed names. For example, "Tank" gives the tank
        /// sprite and the STR_TUT_V2_TANK_HINT text, while an unknown id such as "tank" returns a
        /// null sprite and an empty description.
        /// </summary>
        private Sprite GetHint(string hintId, out string desc)
        {
            Sprite hint = null;
            desc = String.Empty;

            if (hintId.Equals("Ranged"))
            {
                hint = imgRangedHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_RANGE_HINT");
            }
            else if (hintId.Equals("Tank"))
            {
                hint = imgTankHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_TANK_HINT");
            }
            else if (hintId.Equals("Spell"))
            {
                hint = imgSpellHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_SPELL_HINT");
            }
            else if (hintId.Equals("Healer"))
            {
                hint = imgHealerHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_HEALER_HINT");
            }
            else if (hintId.Equals("Boomzi"))
            {
                hint = imgBoomziHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_BOOMZI_HINT");
            }
            else if (hintId.Equals("Barrel"))
            {
                hint = imgBarrelHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_BARREL_HINT");
            }
            else if (hintId.Equals("Mortar"))
            {
                hint = imgMortarHint;
                desc = Context.TextManager.GetText("STR_TUT_V2_MORTAR_HINT");
            }

            return hint;
        }
    }
}
