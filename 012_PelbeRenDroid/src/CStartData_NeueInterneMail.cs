/*
 * Keeps the data shared into the app from construction until BehandleStart, which starts a
 * new-iMail page for a fresh CInterneMailDoc with that data on the main page.
 */
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.DocView;

namespace PelbeRen.Droid
{
    /// <summary>Content shared into the app: a new iMail with it.</summary>
    public class CStartData_NeueInterneMail : CStartApplicationWithData
    {
        readonly CReceivedDataForNewInterneMail m_Daten;

        public CStartData_NeueInterneMail(CReceivedDataForNewInterneMail _Daten)
        {
            m_Daten = _Daten;
        }

        public override async void BehandleStart(PageBaseWithProgress MainPage)
        {
            await MainPage.StartNewPage(new CInterneMailView_Neu(new CInterneMailDoc(), m_Daten), true);
        }
    }
}
