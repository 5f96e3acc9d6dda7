using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Dokument.Base;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.XmlElement;
using Xamarin.Forms;

namespace PelbeRen.FotoDoku.Pages
{
    /// <summary>
    /// Chooses what a photo documentation belongs to: a name from the downloaded project,
    /// maintenance and repair lists (for a type the user has main access to, whose list the update
    /// skips: the documents of that type on the device), or a name typed in. Choosing closes the page and hands the
    /// target to the view; closing without a choice tells the view it was cancelled.
    /// </summary>
    public class PageFotoDokuZielAuswahl : PageBaseWithProgress
    {
        readonly CFotoDokuItemView_BearbeitenBase m_View;
        readonly List<XmlElement_ZielInfo> m_Ziele = new List<XmlElement_ZielInfo>();
        readonly Entry m_EntryName = new Entry { Placeholder = "anderes Ziel (Name)" };
        bool m_bGewaehlt;

        public PageFotoDokuZielAuswahl(CFotoDokuItemView_BearbeitenBase _View)
        {
            m_View = _View;
        }

        public override string GetPageTitle()
        {
            return "Zuordnen zu";
        }

        static XmlElement_ZielInfo CreateZiel(string Typ, string Name)
        {
            var Ziel = new XmlElement_ZielInfo();
            Ziel.m_XmlTyp.Value = Typ;
            Ziel.m_XmlName.Value = Name;
            return Ziel;
        }

        /// <summary>Reads the stored name lists (those not downloaded are left out), or the documents of a type with main access.</summary>
        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            m_Ziele.Clear();
            var Listen = new (CDocument_FilenameListBase Liste, CDocumentTyp Typ)[] { (new CDocument_FilenameList_PRJ(), CDocumentTyp_PRJ.This), (new CDocument_FilenameList_MFW(), CDocumentTyp_MFW.This), (new CDocument_FilenameList_REP(), CDocumentTyp_REP.This) };
            foreach (var (Liste, Typ) in Listen)
            {
                if (Typ.HabeZugangsrecht())
                {
                    m_Ziele.AddRange(Typ.GetDateien(false).Select(f => CreateZiel(Liste.GetZielTyp(), CFileHelper.GetFilenameWithoutExtension(f.Name))));
                    continue;
                }
                if (!Liste.GetFile().Exists || !CSuccessResult.Success(Liste.OnOpenDocumentNow()))
                    continue;
                foreach (var Item in Liste.m_XmlDateiliste.GetList().Where(i => !i.m_XmlIsDirectory.Value))
                    m_Ziele.Add(CreateZiel(Liste.GetZielTyp(), Item.m_XmlFName.Value));
            }
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            base.AddContent(bIsHoriz, Parent);
            Parent.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { m_EntryName, CCommon.CreateTextLabelButton("Übernehmen", OnEigenesZiel) }
            });
            m_EntryName.HorizontalOptions = LayoutOptions.FillAndExpand;
            var ListView = new ListView
            {
                ItemsSource = m_Ziele.Select(z => z.GetText()).ToList(),
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            ListView.ItemTapped += (s, e) => OnGewaehlt(e.ItemIndex >= 0 && e.ItemIndex < m_Ziele.Count ? m_Ziele[e.ItemIndex] : null);
            if (m_Ziele.Count == 0)
                Parent.Children.Add(CCommon.CreateTextLabel("Keine Namenslisten vorhanden (Daten aktualisieren), bitte Ziel eingeben."));
            Parent.Children.Add(ListView);
        }

        void OnEigenesZiel()
        {
            string Name = (m_EntryName.Text ?? "").Trim();
            if (Name.Length > 0)
                OnGewaehlt(CreateZiel("Sonstiges", Name));
        }

        async void OnGewaehlt(XmlElement_ZielInfo Ziel)
        {
            if (Ziel == null || m_bGewaehlt)
                return;
            m_bGewaehlt = true;
            await CloseNow();
            m_View.SetZielInfo(Ziel);
        }

        protected override async System.Threading.Tasks.Task CloseNow()
        {
            await base.CloseNow();
            if (!m_bGewaehlt)
                m_View.OnNeuZuordnenCancelled();
        }
    }
}
