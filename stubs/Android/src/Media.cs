// Stand-in for Mono.Android's Android.Media.MediaRecorder, the microphone. This machine has none: the recording
// is silence as long as the time between Start and Stop, written on Stop as a real WAV file (16 kHz, mono,
// 16 bit) to the output file.
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Android.Media
{
    public class MediaRecorder
    {
        const int SampleRate = 16000;
        string m_File;
        FileStream m_Stream;
        readonly Stopwatch m_Dauer = new Stopwatch();

        public void SetOutputFile(string path) => m_File = path;

        /// <summary>Opens the output file.</summary>
        public void Prepare() => m_Stream = new FileStream(m_File, FileMode.Create, FileAccess.Write);

        public void Start() => m_Dauer.Restart();

        public void Stop()
        {
            m_Dauer.Stop();
            int dataBytes = (int)(m_Dauer.Elapsed.TotalSeconds * SampleRate) * 2;
            using (var w = new BinaryWriter(m_Stream, Encoding.ASCII, true))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + dataBytes);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);              // PCM
                w.Write((short)1);              // mono
                w.Write(SampleRate);
                w.Write(SampleRate * 2);        // bytes per second
                w.Write((short)2);              // bytes per sample frame
                w.Write((short)16);             // bits per sample
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(dataBytes);
                w.Write(new byte[dataBytes]);
            }
            m_Stream.Flush();
        }

        public void Release() => m_Stream?.Dispose();
    }
}
