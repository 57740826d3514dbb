/*
 * Shows a hint's description and image exactly as given, and exposes the OK button for the
 * controller to wire.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;
using App.Usr.Data;
using App.Db;
using App.Ui;

namespace App.Ui
{
	public class TutV2HintView : Window 
    {
		public CButton BtnOK;

        [SerializeField]
        Text lblDescription;
        [SerializeField]
        Image imgHint;
        
		public void Init (string desc, Sprite hint)
		{
            lblDescription.text = desc;
            imgHint.sprite = hint;
		}
    }
}
