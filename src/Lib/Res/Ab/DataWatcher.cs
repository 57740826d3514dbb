/*
 * Measures download throughput for a debug label. Callers add byte counts through UpdateData,
 * while Update adds frame time in milliseconds and, once WatchInterval is passed, turns the
 * gathered bytes into a rate. OnGUI draws that rate every frame, and TotalBytesDownloaded keeps
 * growing across intervals.
 */
using UnityEngine;

namespace Lib.Res.Ab
{
    public class DataWatcher : MonoBehaviour, IDataWatcher
    {
        private int WatchInterval;
        private int bytesInWatchInterval;
        private int internalTimer;
        private int lastUpdateDataCalled;
        private string speedAsString;
        private GUIStyle style;

        public int DownloadSpeed
        {
            get;
            private set;
        }

        public int TotalBytesDownloaded
        {
            get;
            private set;
        }

        private void Awake()
        {
            //THis is just debug for bundlemanager
            style = new GUIStyle();
            style.fontStyle = FontStyle.Bold;
            style.fontSize = 20;
            style.normal.textColor = Color.white;
        }

        /// <summary>
        /// The interval is in milliseconds, the same unit as internalTimer.
        /// </summary>
        public void Init(int watchInterval)
        {
            WatchInterval = watchInterval;
        }

        //Should be called in awake but because of editor script exec time we need to use it in update...
        public void Update()
        {
            internalTimer += (int)(Time.deltaTime * 1000.0f);

            if (internalTimer > WatchInterval)
            {
                // DownloadSpeed is in bytes per millisecond with integer division, e.g. 51200
                // bytes over 500 ms gives 102, shown as 102*1000/1024 = 99 kB/s.
                DownloadSpeed = bytesInWatchInterval / internalTimer;
                bytesInWatchInterval = 0;
                internalTimer = 0;
                speedAsString = (DownloadSpeed * 1000 / 1024).ToString("#.##") + " kB/s";
            }
        }

        public void UpdateData(int bytesDownloaded)
        {
            TotalBytesDownloaded += bytesDownloaded;
            bytesInWatchInterval += bytesDownloaded;
        }

        private void OnGUI()
        {
            GUI.Label(new Rect(50, 10, 150, 100), speedAsString, style);
        }


    }
}
