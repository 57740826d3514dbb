/*
 * Records the game as a PNG sequence. Capture fixes Time.captureFramerate to FrameRate so game
 * time advances in equal steps per frame, then Update saves one screenshot per frame into the
 * folder until Stop restores the rate saved in Start.
 */
using System;
using System.IO;
using UnityEngine;

namespace Lib
{
    public class FrameCapture : MonoBehaviour
    {
        public int FrameRate = 25;

        public bool Capturing
        {
            get { return capturing; }
        }

        private int savedCaptureFramerate;
        private bool capturing;

        private String folder;

        void Start()
        {
            savedCaptureFramerate = Time.captureFramerate;
        }

        public void Capture(String folder)
        {
            if (capturing)
                return;

            Time.captureFramerate = FrameRate;

            Directory.CreateDirectory(folder);
            capturing = true;
            this.folder = folder;
        }

        public void Stop()
        {
            Time.captureFramerate = savedCaptureFramerate;
            capturing = false;
        }

        void Update()
        {
            if (capturing)
            {
                // Frame 37 gives folder/0037 shot.png; D04 pads to at least four digits, so names
                // sort in frame order up to frame 9999.
                string filename = String.Format("{0}/{1:D04} shot.png", folder, Time.frameCount);

                Application.CaptureScreenshot(filename);
            }
        }
    }
}
