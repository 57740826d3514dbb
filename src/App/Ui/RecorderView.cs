/*
 * Shows the recorder buttons that fit the controller's state and forwards button clicks to that
 * controller.
 */
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Ui
{
    public class RecorderView : MonoBehaviour
    {
        [SerializeField] private CButton RecordButton;
        [SerializeField] private CButton PlayButton;
        [SerializeField] private CButton DiscardButton;
        [SerializeField] private CButton RecordingButton;
        
        public void Init(RecorderController controller)
        {
            // Listeners are added rather than replaced, so calling Init twice would run each
            // controller handler twice per click.
            RecordButton.onClick.AddListener(controller.OnStartRecordButton);
            PlayButton.onClick.AddListener(controller.OnPlayButton);
            DiscardButton.onClick.AddListener(controller.OnDiscardButton);
            RecordingButton.onClick.AddListener(controller.OnStopRecordButton);
        }

        public void OnControllerStateChanged(RecorderController.State state)
        {
            // Each known state shows its own set of buttons: Idle shows record, Recorded shows
            // play and discard, and Recording shows only the stop button. An unlisted state leaves
            // the current buttons as they are.
            switch (state)
            {
                case RecorderController.State.Idle:
                    RecordButton.gameObject.SetActive(true);
                    PlayButton.gameObject.SetActive(false);
                    DiscardButton.gameObject.SetActive(false);
                    RecordingButton.gameObject.SetActive(false);
                    break;
                case RecorderController.State.Recorded:
                    RecordButton.gameObject.SetActive(false);
                    PlayButton.gameObject.SetActive(true);
                    DiscardButton.gameObject.SetActive(true);
                    RecordingButton.gameObject.SetActive(false);
                    break;
                case RecorderController.State.Recording:
                    RecordButton.gameObject.SetActive(false);
                    PlayButton.gameObject.SetActive(false);
                    DiscardButton.gameObject.SetActive(false);
                    RecordingButton.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
