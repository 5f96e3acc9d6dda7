/*
 * Shows the names of a record's attached documents as a searchable tab and opens a tapped one. The
 * names are copied once when the tab is built, and the search works on that copy. The data always
 * counts as loaded. On a tap, the file extension picks the document type, that type's document
 * class finds the file, and the file opens only if it is on the device.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using PelbeRen.Dokument.Base;
using PelbeRen.Dokument.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Dokument.Pages
{
    /// <summary>
    /// Tab listing attached documents by file name (e.g. "4711.ANG"); a tap opens the document
    /// when it is held on the device.
    /// </summary>
    public class CTabHeaderCtrlItem_AngehaengteDokumente : CTabHeaderCtrlItem_ListViewMitSuche<string>
    {
        /// <summary>
        /// The page that shows the alerts and from which a document is opened.
        /// </summary>
        readonly PageBaseWithProgress m_Parent;
        readonly List<string> m_Namen = new List<string>();

        public CTabHeaderCtrlItem_AngehaengteDokumente(PageBaseWithProgress _Parent, XmlElementAngehaengteDokumente _Dokumente) : base("Dokumente")
        {
            m_Parent = _Parent;
            m_ParentContentPage = _Parent;
            // Later changes to _Dokumente do not reach this tab, because only the names are copied
            // here.
            foreach (var Item in _Dokumente.GetList())
                m_Namen.Add(Item.m_XmlName.Value);
            m_ListView.ItemTapped += async (s, e) => await Oeffne((string)e.Item);
        }

        protected override DataTemplate CreateDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Label lbl = MFViewCell.CreateTransparentLabel("");
                // The binding path "." shows the string item itself.
                lbl.SetBinding(Label.TextProperty, ".");
                return new MFViewCell(lbl);
            });
        }

        protected override IList<string> GetBaseDataArray()
        {
            return m_Namen;
        }

        protected override CSuccessResult HabeDatenGeladen()
        {
            // Always OK, because the names are already known from the constructor.
            return CSuccessResult.OK();
        }

        /// <summary>
        /// The extension names the document type; a document of an unknown type or one not yet
        /// downloaded is reported.
        /// </summary>
        async System.Threading.Tasks.Task Oeffne(string Name)
        {
            // For "4711.ANG" this gives "ANG"; a name without an extension gives "", which matches
            // no type.
            string Ext = System.IO.Path.GetExtension(Name).TrimStart('.');
            // The match ignores case, so "4711.ang" still finds the ANG type.
            CDocumentTyp Typ = CDocumentTypArray.GetArrayCompleteOhneTrenner().Find(t => CCompare.CompareNoCase(t.m_Type, Ext) == 0);
            if (Typ == null)
            {
                await m_Parent.DisplayAlert("Achtung", "Unbekannter Dokumenttyp: " + Name, "OK");
                return;
            }
            var Doc = Typ.CreateDoc();
            // The returned file can be missing when the update has not downloaded the document, so
            // it is checked before opening.
            var Datei = Doc.GetFile(Name);
            if (!Datei.Exists)
            {
                await m_Parent.DisplayAlert("Achtung", "Das Dokument " + Name + " ist nicht auf dem Gerät", "OK");
                return;
            }
            await Doc.OpenDocument(m_Parent, Datei);
        }
    }
}
