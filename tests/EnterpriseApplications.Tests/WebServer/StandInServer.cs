using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;

namespace EnterpriseApplications.Tests.WebServer
{
    /// <summary>The stand-in server (stubs/WebServer) on a free loopback port, working on a copy of its seed data that Stop removes.</summary>
    public sealed class StandInServer
    {
        public readonly string m_Data = Path.Combine(Path.GetTempPath(), "StandIn_" + Guid.NewGuid().ToString("N"));
        WebApplication m_App;

        public string m_Url => m_App.Urls.First();

        static string Quelle([System.Runtime.CompilerServices.CallerFilePath] string Pfad = "") => Pfad;

        /// <summary>Copies the seed data (Vorbereiten may change the copy first) and starts the server (with further Argumente).</summary>
        public async Task Start(Action<string> Vorbereiten = null, params string[] Argumente)
        {
            string Seed = Path.GetFullPath(Path.Combine(Quelle(), "../../../../stubs/WebServer/data"));
            foreach (string f in Directory.GetFiles(Seed, "*", SearchOption.AllDirectories))
            {
                string Ziel = Path.Combine(m_Data, Path.GetRelativePath(Seed, f));
                Directory.CreateDirectory(Path.GetDirectoryName(Ziel));
                File.Copy(f, Ziel);
            }
            Vorbereiten?.Invoke(m_Data);
            m_App = global::WebServer.Program.CreateApp(new[] { "--port", "0", "--data", m_Data }.Concat(Argumente).ToArray());
            await m_App.StartAsync();
        }

        public async Task Stop()
        {
            await m_App.StopAsync();
            Directory.Delete(m_Data, true);
        }
    }
}
