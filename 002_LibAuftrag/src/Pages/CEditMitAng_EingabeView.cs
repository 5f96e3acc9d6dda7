/*
 * Edit page for the Bauleiter, Vorarbeiter and Mitarbeiter of the Auftrag shown in a
 * PageShowPersonal. Its tabs are created on first access. A BstPlaner option tab is added in front
 * only when the Auftrag has m_ViaBstPlaner. InitUpdateDataDoc first writes the target of the
 * change: either the Auftrag file name and Guid, or the BstPlaner Guid, date and FuerAlle radio
 * state. It then fills only the person groups whose tab reports a change.
 */
using ObbeNex.Controls;
using ObbeNex.Base;
using ObbeNex.Pages;
using System.Collections.Generic;
using Xamarin.Forms;

using LibAuftrag.Tab;

namespace LibAuftrag.Pages
{

    internal class CEditMitAng_EingabeView : CEditAuftragBaseView
    {

        #region initiale Programmdaten

        /// <summary>
        /// Backing fields for the lazy properties below. Access the m_ properties so that each tab
        /// is created only once.
        /// </summary>
        internal CTabHeaderCtrlItem_EditMitAng_Bauleiter _Tab_BauleiterWahl;
        internal CTabHeaderCtrlItem_EditMitAng_Vorarbeiter _Tab_VorarbeiterWahl;
        internal CTabHeaderCtrlItem_EditMitAng_Mitarbeiter _Tab_MitarbeiterWahl;
        internal CTabHeaderCtrlItem_BstPlaner_Option _Tab_BstPlaner_Option;

        internal PageShowPersonal m_PageShowPersonal;

        internal CTabHeaderCtrlItem_EditMitAng_Bauleiter m_Tab_BauleiterWahl
        {
            get
            {
                if (_Tab_BauleiterWahl == null)
                    _Tab_BauleiterWahl = new CTabHeaderCtrlItem_EditMitAng_Bauleiter(this);
                return _Tab_BauleiterWahl;
            }
        }

        internal CTabHeaderCtrlItem_EditMitAng_Vorarbeiter m_Tab_VorarbeiterWahl
        {
            get
            {
                if (_Tab_VorarbeiterWahl == null)
                    _Tab_VorarbeiterWahl = new CTabHeaderCtrlItem_EditMitAng_Vorarbeiter(this);
                return _Tab_VorarbeiterWahl;
            }
        }

        internal CTabHeaderCtrlItem_EditMitAng_Mitarbeiter m_Tab_MitarbeiterWahl
        {
            get
            {
                if (_Tab_MitarbeiterWahl == null)
                    _Tab_MitarbeiterWahl = new CTabHeaderCtrlItem_EditMitAng_Mitarbeiter(this);
                return _Tab_MitarbeiterWahl;
            }
        }

        internal CTabHeaderCtrlItem_BstPlaner_Option m_Tab_BstPlaner_Option
        {
            get
            {
                // Built from m_ViaBstPlaner. GetTabs and InitUpdateDataDoc reach this property
                // only when that value is not null.
                if (_Tab_BstPlaner_Option == null)
                    _Tab_BstPlaner_Option = new CTabHeaderCtrlItem_BstPlaner_Option(m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner);
                return _Tab_BstPlaner_Option;
            }
        }

        #endregion

        internal CEditMitAng_EingabeView(PageShowPersonal _PageShowPersonal)
        {
            m_PageShowPersonal = _PageShowPersonal;
        }

        #region eigene Funktionen

        protected override void GetTabs(IList<ITabbedDialogBaseTab> Array)
        {
            // Tab order: the optional BstPlaner option first, then Bauleiter, Vorarbeiter and
            // Mitarbeiter.
            if (m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner != null)
                Array.Add(m_Tab_BstPlaner_Option);

            Array.Add(m_Tab_BauleiterWahl);
            Array.Add(m_Tab_VorarbeiterWahl);
            Array.Add(m_Tab_MitarbeiterWahl);
        }

        #endregion

        #region gerneinsame Funktionen

        /// <summary>
        /// Only the three person tabs are asked, so a change to the BstPlaner option alone does not
        /// count as a change.
        /// </summary>
        protected override bool HasChanged()
        {
            if (m_Tab_BauleiterWahl.HasChanged())
                return true;
            if (m_Tab_VorarbeiterWahl.HasChanged())
                return true;
            if (m_Tab_MitarbeiterWahl.HasChanged())
                return true;

            return false;
        }


        protected override CSuccessResult InitUpdateDataDoc(CEditAuftragBaseDataDocument Data)
        {

            // Without a BstPlaner, HA is set to true and the file name without its extension and
            // the source Guid name the Auftrag.
            if (m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner == null)
            {
                Data.m_XmlHabeNeueDaten_FuerAuftragDirekt.Value = true;
                Data.m_XmlNeueDaten_FuerAuftragDirekt_Dateiname.Value = CFileHelper.GetFilenameWithoutExtension(m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_Filename);
                Data.m_XmlNeueDaten_FuerAuftragDirekt_Guid.Value = m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_Data.m_SrcGuid.Value;
            }
            else
            {
                // Via BstPlaner, HA is set to false and the BstPlaner Guid, date and FuerAlle
                // radio state are stored. The direct file name and Guid are not set.
                Data.m_XmlHabeNeueDaten_FuerAuftragDirekt.Value = false;
                Data.m_XmlNeueDaten_BstPlaner_Guid.Value = m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner.m_XmlGuid.Value;
                Data.m_XmlNeueDaten_BstPlaner_Datum.Value = m_PageShowPersonal.m_MFAuftragView.m_MFAuftrag.m_ViaBstPlaner.m_XmlDatum.Value;
                Data.m_XmlNeueDaten_BstPlaner_Gesamt.Value = m_Tab_BstPlaner_Option.m_RadioButtonFuerAlle.IsChecked;
            }

            // Each group sets its Habe flag before its tab fills the value. The first failing tab
            // result is returned at once, so later groups stay unfilled and OnUpdateData does not
            // save.
            if (m_Tab_BauleiterWahl.HasChanged())
            {
                Data.m_XmlHabeNeueDaten_Bauleiter.Value = true;

                CSuccessResult res1 = m_Tab_BauleiterWahl.InitUpdateDataDoc(Data.m_XmlNeueDaten_Bauleiter);
                if (!CSuccessResult.Success(res1))
                    return res1;
            }
            if (m_Tab_VorarbeiterWahl.HasChanged())
            {
                Data.m_XmlHabeNeueDaten_Vorarbeiter.Value = true;

                CSuccessResult res1 = m_Tab_VorarbeiterWahl.InitUpdateDataDoc(Data.m_XmlNeueDaten_Vorarbeiter);
                if (!CSuccessResult.Success(res1))
                    return res1;
            }
            if (m_Tab_MitarbeiterWahl.HasChanged())
            {
                Data.m_XmlHabeNeueDaten_Mitarbeiter.Value = true;

                CSuccessResult res1 = m_Tab_MitarbeiterWahl.InitUpdateDataDoc(Data.m_XmlNeueDaten_Mitarbeiter);
                if (!CSuccessResult.Success(res1))
                    return res1;
            }

            return CSuccessResult.OK();
        }


        #endregion
    }
}
