/*
 * References a quest task row needs: Go and Skip buttons, a completion checkmark, and labels for
 * the task text and the skip price.
 */
using Lib.Ui.Comp;
using UnityEngine.UI;
using UnityEngine;

namespace App.Ui
{
    public class QuestTaskView : MonoBehaviour
    {
        public CButton BtnGo;
        public CButton BtnSkip;

        public GameObject CompletedCheckmark;

        public Text LblTask;
        public Text LblSkipPrice;
    }
}
