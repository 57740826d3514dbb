/*
 * A window showing the previous and current profile side by side, each as name, account id and
 * level, with a button to choose each. Init copies the six strings into the labels unchanged and
 * makes both choose buttons visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;

namespace App.Ui
{
    public class FacebookChooseProfileView : Window
    {
        public Lib.Ui.Comp.CButton BtnBack;
        public Lib.Ui.Comp.CButton BtnChooseCurrent;
        public Lib.Ui.Comp.CButton BtnChoosePrevious;
        [SerializeField]
        private Text lblPreviousName;
        [SerializeField]
        private Text lblPreviousId;
        [SerializeField]
        private Text lblPreviousLevel;
        [SerializeField]
        private Text lblCurrentName;
        [SerializeField]
        private Text lblCurrentId;
        [SerializeField]
        private Text lblCurrentLevel;
        /// <summary>
        /// The strings arrive already prefixed with their localised labels by
        /// FacebookChooseProfileController.
        /// </summary>
        public void Init(FacebookChooseProfileController.QuestionParams qParams)
        {
            this.lblPreviousName.text = qParams.PreviousName;
            this.lblPreviousId.text = qParams.PreviousId;
            this.lblPreviousLevel.text = qParams.PreviousLevel;
            this.lblCurrentName.text = qParams.CurrentName;
            this.lblCurrentId.text = qParams.CurrentId;
            this.lblCurrentLevel.text = qParams.CurrentLevel;
            this.BtnChooseCurrent.gameObject.SetActive(true);
            this.BtnChoosePrevious.gameObject.SetActive(true);
        }
    }
}
