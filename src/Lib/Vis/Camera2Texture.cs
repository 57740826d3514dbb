/*
 * Captures a camera's rendering into textures every frame and writes them to disk in batches.
 * Capture fixes Time.captureFramerate, forces a solid background on the camera, and starts a
 * coroutine that flushes the queued textures every saveInterval seconds. Update renders and queues
 * one texture per frame, named by frame count. Stop restores the frame rate and camera settings
 * and flushes whatever remains. Stop dereferences the camera and the list that Capture sets, so a
 * Capture call must come first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lib.Vis
{
    public class Camera2Texture : MonoBehaviour
    {
        public int FrameRate = 25;

        public Camera Camera
        {
            get { return camToRender; }
        }

        public bool Capturing
        {
            get { return capturing; }
        }

        private int savedCaptureFramerate;
        private bool capturing;

        private String folder;
        private Camera camToRender;

        private CameraClearFlags savedCamClearFlags;
        private Color savedCamColor;

        List<TexData> tex2DData;

        Action<int, int> onSave;

        void Start()
        {
            savedCaptureFramerate = Time.captureFramerate;
        }

        public void Capture(String folder, Camera camera, float saveInterval, Action<int, int> onSave)
        {
            if (capturing)
                return;

            Time.captureFramerate = FrameRate;

            Directory.CreateDirectory(folder);
            capturing = true;
            this.folder = folder;
            this.camToRender = camera;

            // The original clear flags and background are kept so that Stop can put the camera
            // back as it was.
            savedCamClearFlags = camera.clearFlags;
            savedCamColor = camera.backgroundColor;

            camToRender.clearFlags = CameraClearFlags.SolidColor;
            camToRender.backgroundColor = new Color32(0, 1, 0, 0);

            tex2DData = new List<TexData>();
            this.onSave = onSave;

            StartCoroutine(SaveCoroutine(saveInterval));
        }

        public void Stop()
        {
            Time.captureFramerate = savedCaptureFramerate;
            capturing = false;
            camToRender.clearFlags = savedCamClearFlags;
            camToRender.backgroundColor = savedCamColor;

            // save the rest
            SaveTextureData();
        }

        private System.Collections.IEnumerator SaveCoroutine(float saveInterval)
        {
            while (capturing)
            {
                yield return new WaitForSeconds(saveInterval);
                SaveTextureData();
            }
        }

        private void SaveTextureData()
        {
            Debug.Log("Camera2Texture.SaveTextureData  " + tex2DData.Count + "x");

            for (int i = 0; i < tex2DData.Count; ++i)
            {
                if (onSave != null)
                    onSave(i, tex2DData.Count);

                IOUtils.SaveTextureData(tex2DData[i].Tex2D, tex2DData[i].Name);
            }

            // Clearing empties the queue, so the next flush writes only newer frames.
            tex2DData.Clear();
        }

        void Update()
        {
            if (capturing)
            {
                string filename = String.Format("{0}/{1:D04} shot.png", folder, Time.frameCount);

                Texture2D tex = Utils.RenderToTexture(camToRender);

                tex2DData.Add(new TexData() { Tex2D = tex, Name = filename });
            }
        }

        class TexData
        {
            public Texture2D Tex2D;
            public String Name;
        }
    }
}
