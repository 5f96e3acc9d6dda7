using ObbeNex.Foto;

namespace PelbeRen.FotoDoku
{
    public enum T_FotoDokuOption_Mode
    {
        /// <summary>The photo is kept as taken; it is reduced when it is uploaded.</summary>
        TakeFotoUndUploadOri,
        /// <summary>The photo is never reduced.</summary>
        Nicht_kleiner,
    }

    /// <summary>
    /// How the photos of the photo documentation are reduced for the upload: m_Local holds the
    /// device's own choice.
    /// </summary>
    public class CFotoDokuOptions : IFotoOptions
    {
        public class CLocal
        {
            public T_FotoDokuOption_Mode m_Mode = T_FotoDokuOption_Mode.TakeFotoUndUploadOri;
        }

        public static CFotoDokuOptions Current = new CFotoDokuOptions();

        public CLocal m_Local = new CLocal();

        /// <summary>Longest side after the upload reduction; 0 when the mode keeps the size.</summary>
        public int GetMaxBildgroesse()
        {
            return m_Local.m_Mode == T_FotoDokuOption_Mode.Nicht_kleiner ? 0 : 1920;
        }

        public int GetJpegQualitaet()
        {
            return 85;
        }
    }
}
