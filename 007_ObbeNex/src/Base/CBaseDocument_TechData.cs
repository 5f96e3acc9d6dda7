namespace ObbeNex.DocView
{
    /// <summary>
    /// Base of the job documents (CJobBasedDocBase); loading, saving and the file handling they
    /// build on come from CDocument.
    /// </summary>
    public abstract class CBaseDocument_TechData : CDocument
    {
    }
}
