/*
 * Fronts scenes and windows. It holds the window manager, the UI context and the resource lists.
 * It loads scenes by name with optional data, transition, callback and main frame section, or with
 * a parameter object, and it can load them asynchronously.
 */
using UnityEngine;
using System;

using Lib.Res;

namespace Lib.Ui
{
    public interface IUiManager
    {
        IWindowManager WindowManager { get; set; }
        UiContext Context { get; }
        ResourceLists Resources { get; set; }

        void LoadScene(string scene, object data = null, bool withTransition = true, System.Action onFinished = null, bool manualTransitionHide = false, string mainFrameSection = "");
        void LoadScene(string scene, LoadSceneParam param);
        void LoadSceneAsync(string sceneName, System.Action onFinished = null);
        string CurrentScene();
    }
}
