/*
 * Records from the microphone into a file with one Android MediaRecorder held from StartRecording
 * to StopRecording; a failed start releases that recorder and keeps none, so a later StopRecording
 * does nothing.
 */
using System;
using System.IO;
using Android.Media;
using PlattformSpecific.SoundRecording;

namespace PlattformSpecific.Android.SoundRecording
{
    /// <summary>Records from the device's microphone into a file (Start ... Stop).</summary>
    public class CSoundRecording_Android : ISoundRecording_PlattformSpecific
    {
        private MediaRecorder m_Recorder;

        public bool StartRecording(string FullFilename)
        {
            try
            {
                // Creates any missing folders of the target path so the output file can be
                // written.
                Directory.CreateDirectory(Path.GetDirectoryName(FullFilename));
                m_Recorder = new MediaRecorder();
                m_Recorder.SetOutputFile(FullFilename);
                m_Recorder.Prepare();
                m_Recorder.Start();
                return true;
            }
            catch (Exception)
            {
                // Prepare or Start can throw after the recorder exists, so it is released here
                // before being dropped.
                m_Recorder?.Release();
                m_Recorder = null;
                return false;
            }
        }

        public void StopRecording()
        {
            if (m_Recorder == null)
            {
                return;
            }
            m_Recorder.Stop();
            m_Recorder.Release();
            m_Recorder = null;
        }
    }
}
