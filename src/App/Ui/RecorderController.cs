/*
 * Handles the recording buttons over an IRecorder, moving through Idle, Recording and Recorded and
 * announcing each change through OnStateChanged. Init must run first: it stores the recorder, sets
 * Idle without raising the event, and shows or hides the object by feature availability. A handler
 * changes state only when its recorder call returns true.
 */
using System;
using Lib.Rec;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class RecorderController : MonoBehaviour
    {
        public enum State
        {
            Idle,
            Recording,
            Recorded,
        }

        public Action<State> OnStateChanged;

        private IRecorder recorder;
        private State state;


        public void Init(IRecorder recorder)
        {
            this.recorder = recorder;
            this.state = State.Idle;

            /* Enable based on IRecorder.IsFeatureAvailable */
            SetActive( recorder.IsFeatureAvailable() );
        }

        public void SetActive(bool active) 
        {
            this.gameObject.SetActive(active);
        }

        public void OnStartRecordButton()
        {
            bool success = recorder.StartRecording(false);
            if (success)
            {
                SetState( State.Recording );
            }
        }

        public void OnStopRecordButton()
        {
            bool success = recorder.StopRecording();
            if (success)
            {
                SetState(State.Recorded);
            }
        }

        public void OnPlayButton()
        {
            
        }

        public void OnDiscardButton()
        {
            bool success = recorder.Discard();
            if (success)
            {
                SetState(State.Idle);
            }
        }

        public void SetState(State state)
        {
            this.state = state;
            // Listeners are called even when the new state equals the old one, and the call is
            // skipped when no one has subscribed.
            OnStateChanged?.Invoke(state);
        }
    }
}
