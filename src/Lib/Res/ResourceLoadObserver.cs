/*
 * Records resource load and instantiate events grouped by resource name. Print builds one text
 * line per name, with groups ordered by the longest single duration seen for each.
 * ResourceLoadInfo holds one event, and its ToString gives the load type and duration in seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lib.Res
{ 
    public class ResourceLoadInfo
    {
        public enum Type
        {
            Instantiate,
            Load,
        }

        public string Name;
        public float Time;
        public float Duration;
        public bool Async;
        public Type LoadType;
        public UnityEngine.GameObject Go;

        public ResourceLoadInfo(string name, Type type, float time, float duration, bool async, UnityEngine.GameObject go = null)
        {
            Name = name;
            LoadType = type;
            Time = time;
            Duration = duration;
            Async = async;
            Go = go;
        }

        public override string ToString()
        {
            // For example, an Instantiate event lasting 0.5 seconds renders as "Instantiate
            // D:0.5sec".
            return string.Format("{0} D:{1}sec", LoadType.ToString(), Duration.ToString());
        }

    }

    public class ResourceLoadObserver : IObserver<ResourceLoadInfo>
    {
        Dictionary<string, List<ResourceLoadInfo>> infos;

        public ResourceLoadObserver()
        {
            infos = new Dictionary<string, List<ResourceLoadInfo>>();
        }

        #region IObserver implementation

        public void OnObserve (ResourceLoadInfo observeInfo)
        {
            // Each name maps to a list of every event seen for it, in arrival order.
            if (infos.ContainsKey(observeInfo.Name))
            {
                infos[observeInfo.Name].Add(observeInfo);
            }
            else
            {
                infos.Add(observeInfo.Name, new List<ResourceLoadInfo>{observeInfo});
            }
        }

        public void Print()
        {
            List<KeyValuePair<string,List<ResourceLoadInfo>>> list = infos.ToList();
            // Groups are sorted by the largest Duration in each, slowest first: a group whose max
            // is 2s comes before one whose max is 0.5s.
            list.Sort(
                (x, y) =>
                {
                    // x.Value and y.Value are the actual lists
                    return x.Value.Max(c => c.Duration) > y.Value.Max(c => c.Duration) ? -1 : 1;

                }
            );

            foreach (KeyValuePair<string,List<ResourceLoadInfo>> kvp in list)
            {
                // Each line reads "LTime name:" followed by each event's text and a "|" separator,
                // e.g. "LTime Hero:Load D:0.2sec|Instantiate D:0.1sec|".
                StringBuilder sb = new StringBuilder();
                sb.Append("LTime ");
                sb.Append(kvp.Key);
                sb.Append(":");
                foreach (ResourceLoadInfo c in kvp.Value)
                {
                    sb.Append(c.ToString());
                    sb.Append("|");
                }
            }
        }
        #endregion

    }

}
