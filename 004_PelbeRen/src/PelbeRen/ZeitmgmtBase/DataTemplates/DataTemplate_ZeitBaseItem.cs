/*
 * Builds the row template for time-entry lists: each row stacks four labels bound by name to the
 * entry's text properties, in the order time and duration, site, hour type with staff, and
 * activity, with only the first row bold.
 */
using ObbeNex.Base;
using PelbeRen.ZeitmgmtBase.Pages;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtBase.DataTemplates
{
    /// <summary>List row of a time entry: time and duration, site, hour type with staff, activity.</summary>
    public static class DataTemplate_ZeitBaseItem
    {
        public static DataTemplate Create(CTabHeaderCtrlItem_BaseZeitliste Tab)
        {
            return new DataTemplate(() =>
            {
                var Layout = new StackLayout { Padding = 4, Spacing = 0 };
                foreach (string Property in new[] { "m_TextZeile_ZeitUndDauer", "m_TextZeile_Baustelle", "m_TextZeile_StundenartUndPersonal", "m_TextZeile_Taetigkeit" })
                {
                    Label Zeile = CCommon.CreateTextLabel("");
                    // The binding path is a property name looked up on the row's BindingContext,
                    // so renaming one of the text properties leaves that label empty.
                    Zeile.SetBinding(Label.TextProperty, Property);
                    // Checked before the label is added, so only the first label in the loop is
                    // bold.
                    if (Layout.Children.Count == 0)
                        Zeile.FontAttributes = FontAttributes.Bold;
                    Layout.Children.Add(Zeile);
                }
                return new ViewCell { View = Layout };
            });
        }
    }
}
