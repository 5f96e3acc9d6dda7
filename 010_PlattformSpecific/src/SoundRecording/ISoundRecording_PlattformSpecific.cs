namespace PlattformSpecific.SoundRecording
{
    /// <summary>The device's microphone recorder, supplied by the platform head (e.g. Android).</summary>
    public interface ISoundRecording_PlattformSpecific
    {
        /// <summary>Starts recording into the file; false when the device cannot record.</summary>
        bool StartRecording(string FullFilename);
        void StopRecording();
    }
}
