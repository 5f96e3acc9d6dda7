using System;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using PlattformSpecific.NotificationImpl;
using PlattformSpecific.SoundRecording;

namespace ObbeNex.SoundRecording
{
    /// <summary>A page that receives a finished sound recording (null when nothing was recorded).</summary>
    public interface ISoundAction
    {
        void AddSoundFromFile(CRelPath RelPath);
    }

    /// <summary>
    /// Sound recordings with the device's recorder (set by the platform head through Init): the
    /// first OnSoundAction starts a recording into AppData/Sound, the next one stops it and hands it
    /// to the page.
    /// </summary>
    public static class CSoundRecording
    {
        const string SubDir = "Sound";
        static ISoundRecording_PlattformSpecific m_Recorder;
        static CRelPath m_CurrentRecording;

        public static void Init(ISoundRecording_PlattformSpecific Recorder)
        {
            m_Recorder = Recorder;
        }

        public static void OnSoundAction(ISoundAction Target)
        {
            if (m_Recorder == null)
            {
                CNotificator.DoShowToast("Tonaufnahme ist auf diesem Gerät nicht verfügbar.", ToastNotificatorDuration.Long);
                return;
            }
            if (m_CurrentRecording == null)
            {
                string Name = "REC_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".m4a";
                var RelPath = new CRelPath("S", "ST");
                RelPath.InitRelPath_AppData(SubDir, Name);
                if (!m_Recorder.StartRecording(RelPath.GetFullname()))
                {
                    CNotificator.DoShowToast("Tonaufnahme konnte nicht gestartet werden.", ToastNotificatorDuration.Long);
                    return;
                }
                m_CurrentRecording = RelPath;
                CNotificator.DoShowToast("Tonaufnahme läuft; zum Beenden erneut tippen.");
                return;
            }
            m_Recorder.StopRecording();
            CRelPath Recording = m_CurrentRecording;
            m_CurrentRecording = null;
            Target.AddSoundFromFile(MFFSFileSystem.GetFile(Recording.GetFullname()).Exists ? Recording : null);
        }
    }
}
