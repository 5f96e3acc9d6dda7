using System.Text;

namespace ObbeNex.Widgets
{
    /// <summary>An entry the home-screen widget can show: its lines, its icon and the data a tap reopens it with.</summary>
    public interface IItemMitWidgetView
    {
        int GetWidgetItemIcon();
        StringBuilder GetWidgetZeilenInfo(out bool bBold);
        string GetItemRefData();
    }
}
