namespace Lib.Rec
{
    /// <summary>
    /// Platform screen recording: check support, start, stop, preview or discard the captured
    /// video.
    /// </summary>
    public interface IRecorder
    {
        /// <summary>
        /// Determine if recording is supported.
        /// </summary>
        /// <returns>if recording is supported.</returns>
        bool IsFeatureAvailable();

        /// <summary>
        /// Determine if recording is available.
        /// </summary>
        /// <returns>if recording is available.</returns>
        bool IsRecordAvailable();

        /// <summary>
        /// Determine if already recording.
        /// </summary>
        /// <returns>if already recording.</returns>
        bool IsRecording();

        /// <summary>
        /// Start recording.
        /// </summary>
        /// <returns>flag which tells us whether recording could be started.</returns>
        bool StartRecording(bool enableMicrophone);

        /// <summary>
        /// Stop recording.
        /// </summary>
        /// <returns>flag which tells us whether the stop was successful.</returns>
        bool StopRecording();

        /// <summary>
        /// Show the video in the Media Player.
        /// </summary>
        /// <returns>flag which tells us if preview was opened.</returns>
        bool Preview();

        /// <summary>
        /// Discard the recorded video.
        /// </summary>
        bool Discard();
    }
}
