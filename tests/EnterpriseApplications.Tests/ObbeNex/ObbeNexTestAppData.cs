using System;
using System.IO;
using ObbeNex.AcrIOReplacement;
using Xunit;

namespace EnterpriseApplications.Tests.ObbeNex
{
    /// <summary>
    /// One AppData folder for all ObbeNex tests (CRelPath remembers the folders on first use), so
    /// these tests share it and run one after the other; it is removed afterwards.
    /// </summary>
    public class ObbeNexAppData : IDisposable
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "ObbeNexTests_" + Guid.NewGuid().ToString("N"));

        public ObbeNexAppData()
        {
            FormsPlatform.PlatformServices.Init();
            MFFSFileSystem.Current.AppData = MFFSFileSystem.GetDirectory(Dir);
        }

        public void Dispose() => Directory.Delete(Dir, true);
    }

    [CollectionDefinition("ObbeNexAppData")]
    public class ObbeNexAppDataCollection : ICollectionFixture<ObbeNexAppData>
    {
    }
}
