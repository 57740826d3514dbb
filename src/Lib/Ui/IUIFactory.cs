/*
 * Creates UI components of a MonoBehaviour type, either directly or through a coroutine callback.
 * An empty component name is the default.
 */
using System;
using System.Collections;
using UnityEngine;

using Lib.Res;

namespace Lib.Ui
{
    public interface IUIFactory
    {
        T Create<T>(string uiComponent = "") where T : MonoBehaviour;
        IEnumerator CreateCoroutine<T>(Action<T> onFinished, string uiComponent = "") where T : MonoBehaviour;
    }
}
