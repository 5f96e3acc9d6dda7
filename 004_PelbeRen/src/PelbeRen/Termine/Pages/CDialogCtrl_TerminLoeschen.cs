/*
 * Builds a confirmation dialog for deleting one appointment: the constructor writes the question
 * from the appointment's date and its line info, and confirming hands the stored appointment to
 * the page's OnDeleteNow and then returns OK.
 */
using System.Threading.Tasks;
using ObbeNex.Base;
using PelbeRen.Termine.XMLElement;

namespace PelbeRen.Termine.Pages
{
    /// <summary>Asks before an appointment is deleted; OK deletes it (PageTerminContent.OnDeleteNow).</summary>
    public class CDialogCtrl_TerminLoeschen : CDialogBaseCtrl
    {
        readonly PageTerminContent m_Page;
        readonly XmlElementTermin m_Content;

        public CDialogCtrl_TerminLoeschen(PageTerminContent _Page, XmlElementTermin _Content) : base("Termin löschen", false)
        {
            m_Page = _Page;
            m_Content = _Content;
            string Text = "Termin am " + _Content.GetDatum().ToString() + " " + _Content.GetZeilenInfo(99, true) + " wirklich löschen?";
            // Repeating appointments get one more line, because the delete takes all their
            // repetitions with them.
            if (_Content.m_XmlTerminWiederholen.Value)
                Text += "\nDer Termin wird mit allen Wiederholungen gelöscht.";
            Add(CCommon.CreateTextLabel(Text));
        }

        public override Task<CSuccessResult> CanCloseDialogWithOK()
        {
            // The outcome of OnDeleteNow is not checked here; the dialog reports OK in any case.
            m_Page.OnDeleteNow(m_Content);
            return Task.FromResult(CSuccessResult.OK());
        }
    }
}
