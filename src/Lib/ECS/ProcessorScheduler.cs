using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.ECS
{
    /// <summary>
    /// Runs the processors in the order added, each on the entities of its filter. A processor with
    /// an interval runs once that much time has gathered, and sees it as its FrameTime. A processor
    /// that throws is logged, and the frame's remaining processors still run.
    /// </summary>
    public class ProcessorScheduler : IRunContext
    {
        private class Entry
        {
            public BaseProcessor Processor;
            public int Interval;
            public int Tag;
            public int Elapsed;
        }

        private readonly List<Entry> entries = new List<Entry>();

        public ProcessorScheduler(EntityManager manager)
        {
            Manager = manager;
        }

        public EntityManager Manager { get; private set; }
        public int FrameTime { get; private set; }
        public int TotalTime { get; private set; }

        public void AddProcessor(BaseProcessor processor)
        {
            AddProcessor(processor, 0, 0);
        }

        public void AddProcessor(BaseProcessor processor, int intervalMs, int tag)
        {
            entries.Add(new Entry { Processor = processor, Interval = intervalMs, Tag = tag });
        }

        /// <summary>
        /// Tags are bit flags: a processor goes when it carries any bit of tag.
        /// </summary>
        public void RemoveByTag(int tag)
        {
            entries.RemoveAll(e => (e.Tag & tag) != 0);
        }

        public void Run(int frameMs)
        {
            TotalTime += frameMs;
            // A copy, since a processor may add or remove processors while running.
            foreach (var entry in entries.ToArray())
            {
                entry.Elapsed += frameMs;
                if (entry.Elapsed < entry.Interval)
                    continue;
                FrameTime = entry.Elapsed;
                entry.Elapsed = 0;
                try
                {
                    Manager.Filter(entry.Processor.Filter);
                    entry.Processor.Execute(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void LogEventForEntity(int entity, string message)
        {
            Debug.Log("[" + TotalTime + "] entity " + entity + ": " + message);
        }
    }
}
