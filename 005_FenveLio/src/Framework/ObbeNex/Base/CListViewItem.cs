namespace ObbeNex.Base
{
    /// <summary>
    /// Base of the rows the list views show; the cell templates bind to the rows' properties by
    /// name.
    /// </summary>
    public abstract class CListViewItem
    {
    }
}
