namespace PelbeRen.FotoDoku.XmlElement.Enums
{
    /// <summary>Upload state of a photo documentation (the stored values 1 and 2 are used by the upload).</summary>
    public enum T_StatusSync : uint
    {
        Unsynchronisiert = 0,
        SyncOk = 1,
        SyncError = 2,
        WirdSynchronisiert = 3,
    }
}
