/*
 * Builds the single-selection list of hour types for editing a time sheet entry. The constructor
 * takes each entry of CStundenartMitZWGArray.Current that has input and checks it against the
 * start date held by the parent's Zeiten tab. Entries that fail the period check are left out of
 * the list and kept as warning lines, which InitContent shows under the list. HasData runs the
 * same check again for the chosen entry, so a date changed after construction still blocks saving.
 * The parent's m_TabZeiten must already exist when this tab is constructed, because CheckZeitraum
 * reads its start date.
 */
using System.Collections.Generic;
using System.Text;


using Xamarin.Forms;
using ObbeNex.Controls;
using ObbeNex.Base;
using ObbeNex.Pages;





namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
    public class CTabHeaderCtrlItem_Stundenart : CTabHeaderCtrlItem_ListViewForSelection<CStundenartSelItem>, ITabbedDialogBaseTab, ITabbedDialogBase
    {
        
        DocView.CStdZettelView_EditBase m_Parent;
        public CTabHeaderCtrlItem_Stundenart(DocView.CStdZettelView_EditBase _Parent)
            : base(_Parent, "Stundenart")
        {
            // Must be set before the loop below, because CheckZeitraum reads the start date
            // through m_Parent.
            m_Parent = _Parent;
            m_bModeMultiSelection = false;


            // Only entries whose period check passes go into m_Data; each rejected entry adds one
            // line of its text plus the date info to m_Warnungen.
            m_Data = new List<CStundenartSelItem>();
            foreach (ZeitmgmtBase.Base.CStundenartMitZWG AnzeigeStundenart in ZeitmgmtBase.Base.CStundenartMitZWGArray.Current)
            {
                if (AnzeigeStundenart.HabeEingabe())
                {
                    CStundenartSelItem AddItem = new CStundenartSelItem(AnzeigeStundenart, m_LabelCurrentSelections);
                    var bla = CheckZeitraum(AddItem.IstZWG(), AddItem.GetStundenArt());
                    if (bla.HasValue)
                    {
                        m_Warnungen.Add(AddItem.GetText() + " "  + bla.Value.DatumInfo);
                    }
                    else
                    {
                        m_Data.Add(AddItem);
                    }
                }
            }

            

            m_LoadingSuccess = CSuccessResult.OK();
        }

        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        public bool NeedData()
        {
            return true;
        }

        
        /// <summary>
        /// Filled only by the constructor. A non-empty list adds a separator and a "Hinweis" label
        /// below the base content.
        /// </summary>
        List<string> m_Warnungen = new List<string>();
        protected override void InitContent(StackLayout Content)
        {
            base.InitContent(Content);
            // With no warnings the content is exactly what the base class builds.
            if (m_Warnungen.Count > 0)
            {
                Content.Children.Add(new BoxView
                {
                    Color = CColors.m_ColorTrennlinie,
                    HeightRequest = 2
                }
                );

                StringBuilder Builder = new StringBuilder("Hinweis");
                foreach (var Item in m_Warnungen)
                {
                    Builder.AppendFormat("\n{0}", Item);
                }
                Content.Children.Add(CCommon.CreateTextLabel(Builder.ToString()));                
            }
        }

        public void InitFrom(XMLElement.XmlElementStdZettelItem InitalItem)
        {
            // Preselection matches by the stored entry's long hour-type text, not by a code.
            SetInitialeSelection(new string[] { InitalItem.GetStundenArtTextLang() });
           
        }


        /// <summary>
        /// Returns false unless exactly one entry is selected, so an empty selection never counts
        /// as ZWG.
        /// </summary>
        public bool IstZWG()
        {
            List<CStundenartSelItem> Selected = GetSelectedItems();
            if (Selected.Count != 1)
            {
                return false;
            }

            return Selected[0].IstZWG();
        }

        /// <summary>
        /// Returns 0 when the selection count is not one; callers get the same value as for
        /// hour-type code 0.
        /// </summary>
        public int GetSelectedStundenart()
        {
            List<CStundenartSelItem> Selected = GetSelectedItems();
            if (Selected.Count != 1)
            {
                return 0;
            }
            return Selected[0].GetStundenArt();
        }


        /// <summary>
        /// ZWG entries never need a Baustelle. Otherwise codes 0, 5 and 6 do; since
        /// GetSelectedStundenart returns 0 when nothing is selected, an empty selection also yields
        /// true.
        /// </summary>
        public bool BraucheBaustelle()
        {
            if (IstZWG())
            {
                return false;
            }            
            int Stundenart = GetSelectedStundenart();
            
            if (Stundenart == 0)
            {
                return true;
            }
            if (Stundenart == 6)
            {
                return true;
            }
            if (Stundenart == 5)
            {
                return true;
            }
            return false;
        }






        public override bool NeedsDataProcessingInBackground()
        {
            return false;
        }

        protected override CSuccessResult LoadDataInBK(List<CStundenartSelItem> Result)
        {
            return CSuccessResult.OK();
        }


        public override bool IsVisible()
        {
            // Hidden only when exactly one hour type passed the filter; with none, or with two or
            // more, the tab is shown.
            return m_Data.Count != 1;
        }

        (string Message, string DatumInfo) ?CheckZeitraum(bool bIstZWG, int StundenArt)
        {
            T_Datum StartDatum = m_Parent.m_TabZeiten.m_StartDatum;
            string DatumInfo = "";
            if (bIstZWG && !ZeitmgmtBase.Base.CSeriennummernHelper.Current.m_StammdatenZeitDoc.IstImZWGZeitraum(StartDatum, ref DatumInfo))
            {
                return ("Das Datum liegt außerhalb des konfigurierten ZWG-Zeitraums.", DatumInfo);
            }
            switch (StundenArt)
            {
                case 4:
                    if (!ZeitmgmtBase.Base.CSeriennummernHelper.Current.m_StammdatenZeitDoc.IstImAFGZeitraum(StartDatum, ref DatumInfo))
                    {
                        return ("Das Datum liegt außerhalb des konfigurierten AFG-Zeitraums.", DatumInfo);
                    }
                    break;
                case 5:
                    if (!ZeitmgmtBase.Base.CSeriennummernHelper.Current.m_StammdatenZeitDoc.IstImSKUGZeitraum(StartDatum, ref DatumInfo))
                    {
                        return ("Das Datum liegt außerhalb des konfigurierten S-KUG-Zeitraums.", DatumInfo);
                    }
                    break;
            }

            return null;
        }

        public override bool HasData(out string Fehlermeldung)
        {
            // Base validation runs first, so its error message wins over the period message.
            if (!base.HasData(out Fehlermeldung))
            {
                return false;
            }




            // Unlike the constructor, which shows item text plus DatumInfo, this reports the full
            // message of the failed check.
            var bla = CheckZeitraum(IstZWG(), GetSelectedStundenart());
            if (bla.HasValue)
            {
                Fehlermeldung = bla.Value.Message;
                return false;
            }

            return true;
        }

    }
}
