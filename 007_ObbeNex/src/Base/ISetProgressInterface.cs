namespace ObbeNex.Base
{
    /// <summary>
    /// Receives progress from long-running work: a fraction with text, or an indeterminate state.
    /// </summary>
    public interface ISetProgressInterface
    {
        void SetProgress(double Current, double Count, string strProgressText);
        void SetProgressIndeterminate(string MsgText);
    }
}
