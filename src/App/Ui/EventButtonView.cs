/*
 * Passive view for one event button: holds the banner image, the click button and the title and
 * timer labels, and switches the content panel and the "new" marker on or off as
 * EventButtonController directs.
 */
using Lib.Ui;
using Lib.Ui.Comp;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

namespace App.Ui
{
    public class EventButtonView : MonoBehaviour
    {
        public Image EventImage;
		public CButton BtnEvent;

		[SerializeField] private TextMeshProUGUI lblTitle;
        [SerializeField] private TextMeshProUGUI lblTimer;

        [SerializeField] private GameObject panel;
        [SerializeField] private GameObject pnlNew;

		public void Init(string title, bool showTimer)
		{
			lblTitle.text = title;
			// The timer label's parent object is toggled, so the whole timer container hides, not
			// just its text.
			lblTimer.transform.parent.gameObject.SetActive(showTimer);
		}

        public void SetRemainingTime(string time)
        {
            lblTimer.text = time;
        }

		public void SetImage(Sprite eventImage)
		{
			EventImage.sprite = eventImage;
		}

		public void Show(bool state)
		{
			// Called with false during controller Init and with true once a banner sprite is set.
			panel.SetActive(state);
		}

        public void ShowNewExlamationMark(bool state)
		{
			pnlNew.SetActive(state);
		}
    }
}
