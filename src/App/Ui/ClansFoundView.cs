/*
 * Holds the back button and the results scroll view used by ClansFoundController.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClansFoundView : Window
    {
        public CButton BtnBack;

        public UiScrollView ClansScrollView;

        public void Init()
        {
        }
    }
}
