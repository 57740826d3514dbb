/*
 * Holds an email row's input, remove button and warning label; Init sets the placeholder's alpha
 * to 0.5.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class EmailInputFieldView : MonoBehaviour
    {
        public CButton BtnRemove;

        public InputField InputEmail;
        public Text LblWrongEmail;

        public void Init()
        {
            var tempColor = InputEmail.placeholder.color;
            tempColor.a = .5f;
            InputEmail.placeholder.color = tempColor;
        }
    }
}
