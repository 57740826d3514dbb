/*
 * Sends each analytics event as an HTTP form post to a fixed data server. Each post is tagged with
 * the current user id and device name, which Helper reads from the app root every time an event is
 * logged. The reply is awaited in a coroutine on the owning MonoBehaviour.
 */
namespace Lib.Perf
{
    using System.Collections.Generic;
    using UnityEngine;
    using System.Collections;

    internal static class Helper
    {
        public static string GetUserId()
        {
            return App.Root.Instance.Session.User.Id;
        }

        public static string GetDevice()
        {
            return App.Root.Instance.Device.Name;
        }
    }

    public class WWWAnalytics : IAnalyticsEventLogger
    {
        private Dictionary<string, object> param;
        /// <summary>
        /// Coroutines run on this component, so they stop if it is destroyed or its object is
        /// deactivated.
        /// </summary>
        private MonoBehaviour owner;
        private const string DataServerUrl = "https://analytics.example/DataInsert.php";
        public WWWAnalytics(MonoBehaviour ownerMono)
        {
            param = new Dictionary<string, object>();
            owner = ownerMono;
        }

        public void LogEvent(string eventName, string parameterName, string parameterValue, string source, string type)
        {
            // The dictionary is refilled per event with just this parameter; the form is what is
            // posted.
            param.Clear();
            param.Add(parameterName,parameterValue);

            WWWForm form = new WWWForm();
            form.AddField("table", eventName);
            // Reads the session user on each call, so a session with a user must exist before any
            // event is logged.
            form.AddField("userId", Helper.GetUserId());
            form.AddField("device", Helper.GetDevice());
            form.AddField("parameter", parameterName);
            form.AddField("value", parameterValue);
            form.AddField("class", source);
            form.AddField("type", type);

            WWW request = new WWW(DataServerUrl, form);

            owner.StartCoroutine(WaitForWWW(request));
        }

        IEnumerator WaitForWWW(WWW www)
        {
            yield return www;
            if(!string.IsNullOrEmpty(www.error))
            {
            }
        }
    }
}
