using System;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A row showing a phone number; a tap dials it with the device's phone app (a number that is
    /// no valid address is reported on the page).
    /// </summary>
    public class CFrameContent_ActionListItem_Tel : CFrameContent_ActionListItem
    {
        public CFrameContent_ActionListItem_Tel(PageBaseWithProgress _Parent, string _Title, string _Nummer)
            : base(_Title, _Nummer, () => Waehle(_Parent, _Nummer))
        {
        }

        static async void Waehle(PageBaseWithProgress Parent, string Nummer)
        {
            if (Uri.TryCreate("tel:" + (Nummer ?? "").Replace(" ", ""), UriKind.Absolute, out Uri Tel))
                Device.OpenUri(Tel);
            else
                await Parent.DisplayAlert("Fehler", "Die Rufnummer " + Nummer + " kann nicht gewählt werden.", "OK");
        }
    }
}
