namespace ObbeNex.Foto
{
    /// <summary>How photos are reduced before they are sent or stored.</summary>
    public interface IFotoOptions
    {
        /// <summary>Longest side in pixels; 0 keeps the size.</summary>
        int GetMaxBildgroesse();
        int GetJpegQualitaet();
    }
}
