/*
 * Two pages: one offers a button for each document type the user may see, in list order, and the
 * other lists one type's files and opens a tapped one. The list page fills m_Dateien in its
 * blocking load step, and both AddContent and the tap handler read it. A tapped file with the
 * ".AlmeNo" extension opens as a photo documentation; any other file opens with the type's own
 * document class.
 */
using System.Collections.Generic;
using System.Linq;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Dokument.Base;
using Xamarin.Forms;

namespace PelbeRen.Dokument.DocView
{
    /// <summary>
    /// "Dokumente": one button per document type the user may see; each opens that type's list.
    /// </summary>
    public class CViewDokumentenTypWahl : PageBaseWithProgress
    {
        public override string GetPageSubTitle()
        {
            return "Dokumente";
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Stk = new StackLayout();
            foreach (CDocumentTyp Typ in CDocumentTypArray.GetArrayCompleteOhneTrenner())
            {
                // Types the user has no access to get no button, so the page can show none at all.
                if (Typ.HabeZugangsrecht())
                    Stk.Children.Add(CCommon.CreateButton(Typ.m_PluralName, () => StartNewPage(new CViewDokumentListe(Typ))));
            }
            // The scroll view keeps all buttons reachable when there are more than fit on the
            // screen.
            Parent.Children.Add(new ScrollView { Content = Stk });
        }
    }

    /// <summary>
    /// The documents of one type held on the device, by name, and the photo documentations
    /// (*.AlmeNo) among them; a tap opens one in its view.
    /// </summary>
    public class CViewDokumentListe : PageBaseWithProgress
    {
        readonly CDocumentTyp m_Typ;
        /// <summary>
        /// It stays empty until LadeDaten_CanBlock fills it.
        /// </summary>
        List<MFFSFile> m_Dateien = new List<MFFSFile>();

        public CViewDokumentListe(CDocumentTyp _Typ)
        {
            m_Typ = _Typ;
        }

        public override string GetPageSubTitle()
        {
            return m_Typ.m_PluralName;
        }

        protected override void LadeDaten_CanBlock()
        {
            // Passing true also brings in the ".AlmeNo" files, and the result is sorted by name.
            m_Dateien = m_Typ.GetDateien(true);
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            if (m_Dateien.Count == 0)
            {
                Parent.Children.Add(CCommon.CreateTextLabel("Keine " + m_Typ.m_PluralName + " vorhanden"));
                return;
            }
            // One display string is made per file, in the same order as m_Dateien, so a row's
            // index is also the file's index.
            var Liste = new ListView { ItemsSource = m_Dateien.Select(f => CFileHelper.GetFilenameWithoutExtension(f.Name)).ToList() };
            Liste.ItemTapped += async (s, e) =>
            {
                // e.ItemIndex is a valid index only because the shown list was built from
                // m_Dateien in the same order.
                MFFSFile Datei = m_Dateien[e.ItemIndex];
                // The extension check ignores case, so ".almeno" is treated as a photo
                // documentation too.
                if (Datei.Name.EndsWith(".AlmeNo", System.StringComparison.OrdinalIgnoreCase))
                    await new ObbeNex.AlmeNo.CMFDokuDoc().OpenDocument(this, Datei);
                else
                    await m_Typ.CreateDoc().OpenDocument(this, Datei);
            };
            Parent.Children.Add(Liste);
        }
    }
}
