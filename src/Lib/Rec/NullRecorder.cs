/*
 * Implements IRecorder without recording anything. Every query reports false, and every action,
 * including both StartRecording overloads, returns false without doing anything. Callers see a
 * recorder that is never available.
 */
using UnityEngine;

namespace Lib.Rec
{
    public class NullRecorder : IRecorder
    {
        public bool IsFeatureAvailable()
        {
            return false;
        }

        public bool IsRecordAvailable()
        {
            return false;
        }

        public bool IsRecording()
        {
            return false;
        }

        public bool StartRecording(bool enableMicrophone)
        {
            return false;
        }

        public bool StartRecording()
        {
            return false;
        }

        public bool StopRecording()
        {
            return false;
        }

        public bool Preview()
        {
            return false;
        }

        public bool Discard()
        {
            return false;
        }
    }
}
