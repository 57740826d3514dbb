/*
 * Holds the clan hub window's widgets, which ClanController reads and wires: back, show, leave,
 * create and find controls plus the current clan label.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ClanView : Window
    {
        public CButton BtnBack;
        
        public CButton BtnShowClan, BtnLeaveClan;
        public InputField InputCreateClan;
        public CButton BtnCreateClan;
        public InputField InputFindClan;
        public CButton BtnFindClan;
        public Text lblCurrentClan;

        public void Init()
        {
        }
    }
}
