namespace ObbeNex.Base
{
    /// <summary>An item that sorts against others of its kind: negative, 0 or positive.</summary>
    public interface ICompareItem
    {
        int Compare(ICompareItem _rhs);
    }
}
