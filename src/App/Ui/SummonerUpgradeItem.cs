/*
 * Only holds inspector-assigned references: a label, an image and an effect animator.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;

namespace App.Ui
{
	public class SummonerUpgradeItem : MonoBehaviour 
    {
        public Text nameTxt;
        public Image image;

        public Animator EffectAnimator;
    }
}
