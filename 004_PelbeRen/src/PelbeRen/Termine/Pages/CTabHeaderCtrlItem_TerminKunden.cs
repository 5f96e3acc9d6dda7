/*
 * Fills the customer tab of the appointment editor and reads it back. InitFrom first adds the
 * appointment's own customers. It then adds each customer of the customer file whose name is not
 * already listed, marked as not chosen. OnUpdateData copies the chosen entries into the
 * appointment being saved.
 */
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Kunden.DocView;
using PelbeRen.Kunden.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;

namespace PelbeRen.Termine.Pages
{
    /// <summary>
    /// The customer tab of an appointment: the appointment's customers (chosen) and those of the
    /// customer file (not chosen); the chosen ones are stored with the appointment.
    /// </summary>
    class CTabHeaderCtrlItem_TerminKunden : CTabHeaderCtrlItem_KundenDirekt, ITabEditTerminItem
    {
        public CTabHeaderCtrlItem_TerminKunden(PageBaseWithProgress _Parent) : base(_Parent)
        {
        }

        public void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            foreach (XmlElementKunde Kunde in InitalItem.m_XmlKundenArray.GetList())
                m_Data.Add(new CKundeDirekt(Kunde));
            CKundenDoc KundenDoc = new CKundenDoc();
            // The customer file is opened by blocking on its task. If it can't be opened, the tab
            // keeps only the appointment's own customers.
            if (!CSuccessResult.Success(KundenDoc.OpenDefaultFileNow().Result))
                return;
            foreach (XmlElementKunde Kunde in KundenDoc.m_Daten.m_XmlData.GetList())
            {
                // Customers are matched by name only, so a file customer with the same name as one
                // of the appointment's customers is not listed twice.
                if (!m_Data.Any(k => k.m_Kunde.m_XmlName.Value == Kunde.m_XmlName.Value))
                    m_Data.Add(new CKundeDirekt(Kunde) { m_bKundeAusgewaehlt = false });
            }
        }

        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            // Chosen customers are appended to Item's list. With the fresh item that OnSpeichern
            // creates, that list then holds only them.
            foreach (CKundeDirekt Kunde in m_Data.Where(k => k.m_bKundeAusgewaehlt))
                Item.m_XmlKundenArray.GetList().Add(Kunde.m_Kunde);
            return CSuccessResult.OK();
        }
    }
}
