namespace ObbeNex.Base
{
    /// <summary>
    /// A list item that decides itself whether it fits a search term.
    /// </summary>
    public interface IMatchSuchbegriff
    {
        bool Match(string Suchbegriff);
    }
}
