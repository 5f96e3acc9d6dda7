/*
 * Material and machine booking dialogs tied to one service item (XmlElementSingleLeistung). The
 * selection tabs replace their lists with entries built from that service's posting data, dropping
 * near-duplicates. The material view creates these tabs, leaves out the material-file tab and
 * stamps each new booking with the service's Leistung GUID. When started with
 * _bNeueBuchungNachStart, it reopens itself after each successful booking so items can be entered
 * one after another.
 */
using System;
using System.Collections.Generic;
using PelbeRen.FotoDoku;
using PelbeRen.FotoDoku.Base;
using Xamarin.Forms;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using LibAuftrag.Base;
using PelbeRen.Posten.XMLElement;
using LibAuftrag.Tab;
using LibAuftrag.DocView;
using ObbeNex.Pages;
using ObbeNex.AssistentBase;

namespace LibAuftrag.Pages
{
    class CBucheMaterialAufLeistungTab_MaterialdateiWahl : CTabHeaderCtrlItem_MaterialdateiWahl
    {
        CBucheMaterialAufLeistungView m_BucheMaterialAufLeistungView;

        public CBucheMaterialAufLeistungTab_MaterialdateiWahl(CBucheMaterialAufLeistungView _Parent) : base(_Parent)
        {
            m_BucheMaterialAufLeistungView = _Parent;
        }
    }


    class CBucheMaterialAufLeistungTab_MaterialWahl : CTabHeaderCtrlItem_MaterialWahl
    {
        CBucheMaterialAufLeistungView m_BucheMaterialAufLeistungView;

        public CBucheMaterialAufLeistungTab_MaterialWahl(CBucheMaterialAufLeistungView _Parent) : base(_Parent)
        {
            m_BucheMaterialAufLeistungView = _Parent;
        }

        /// <summary>
        /// Returns false for re-entering the tab; the list built in LoadDataInBK depends only on
        /// the service item.
        /// </summary>
        public override Boolean NeedsDataProcessingInBackground_ReEnterTab()
        {
            return false;
        }


        /// <summary>
        /// Converts each posting material into a selectable material priced per single unit. For
        /// example, price 50 with Preiseinheit 100 gives netto 0.5. With a calculation unit and
        /// factor 10, the unit becomes the calculation unit and netto becomes 5. A Preiseinheit of
        /// 0 leaves the price undivided, and a missing material variant gives an empty list with an
        /// OK result.
        /// </summary>
        protected override CSuccessResult LoadDataInBK(List<CGewaehltesMaterial> Result)
        {
            XmlElementPosten_Materialvariante MaterialListe = m_BucheMaterialAufLeistungView.m_Item.GetMaterialvariante();
            if (MaterialListe != null)
            {
                foreach (XmlElementPosten_Material MatIch in MaterialListe.m_XmlMaterialArray.GetList())
                {
                    PelbeRen.Material.XMLElement.XmlElementMaterial Material = new PelbeRen.Material.XMLElement.XmlElementMaterial();
                    Material.m_XmlKurztext1.Value = MatIch.m_XmlBez1.Value;
                    Material.m_XmlKurztext2.Value = MatIch.m_XmlBez2.Value;
                    Material.m_XmlPreiseinheit.Value = 1;
                    Material.m_XmlNetto.Value = MatIch.m_XmlPreis.Value;
                    if (MatIch.m_XmlPreisEinh.Value != 0)
                        Material.m_XmlNetto.Value = Material.m_XmlNetto.Value / MatIch.m_XmlPreisEinh.Value;
                    if (String.IsNullOrEmpty(MatIch.m_XmlKalkulationsEinheit.Value))
                    {
                        Material.m_XmlMasseinheit.Value = MatIch.m_XmlMassEinheit.Value;
                    }
                    else
                    {
                        Material.m_XmlMasseinheit.Value = MatIch.m_XmlKalkulationsEinheit.Value;
                        Material.m_XmlNetto.Value = Material.m_XmlNetto.Value * MatIch.m_XmlKalkulationsFaktor.Value;
                    }
                    // Only the first of several materials with equal unit and short texts is kept,
                    // together with its price.
                    if (!HatAehnlichesMaterial(Material, Result))
                        Result.Add(new CGewaehltesMaterial(Material, m_LabelCurrentSelections));
                }
            }
            return CSuccessResult.OK();
        }

        /// <summary>
        /// Treats materials as equal when unit, Kurztext1 and Kurztext2 match, ignoring case; price
        /// and article number are not compared.
        /// </summary>
        static Boolean HatAehnlichesMaterial(PelbeRen.Material.XMLElement.XmlElementMaterial Mat, List<CGewaehltesMaterial> Array)
        {
            foreach (CGewaehltesMaterial ich in Array)
            {
                if ((CCompare.CompareNoCase(ich.m_Item.m_XmlMasseinheit.Value, Mat.m_XmlMasseinheit.Value) == 0) &&
                     (CCompare.CompareNoCase(ich.m_Item.m_XmlKurztext1.Value, Mat.m_XmlKurztext1.Value) == 0) &&
                     (CCompare.CompareNoCase(ich.m_Item.m_XmlKurztext2.Value, Mat.m_XmlKurztext2.Value) == 0))
                    return true;
            }
            return false;
        }
    }


    class CBucheMaterialAufLeistungTab_MaterialMenge : CTabHeaderCtrlItem_MaterialMenge
    {
        CBucheMaterialAufLeistungView m_BucheMaterialAufLeistungView;

        public CBucheMaterialAufLeistungTab_MaterialMenge(CBucheMaterialAufLeistungView _Parent) : base(_Parent)
        {
            m_BucheMaterialAufLeistungView = _Parent;
        }
    }



    class CBucheMaterialAufLeistungView : CBautagebuchMaterialEingabeView
    {
        internal XmlElementSingleLeistung m_Item;
        private PageBaseWithProgress m_Parent;
        private Boolean m_bNeueBuchungNachStart;

        /// <summary>
        /// The success callback is replaced with OnDoneNeuesMaterial, which starts the next
        /// booking.
        /// </summary>
        public CBucheMaterialAufLeistungView(PageBaseWithProgress _Parent, XmlElementSingleLeistung _Item, CBautagebuchDoc _BautagebuchDoc, Boolean _bNeueBuchungNachStart) : base(_BautagebuchDoc)
        {
            m_Parent = _Parent;
            m_Item = _Item;
            m_ShowSuccessToast = OnDoneNeuesMaterial;
            m_bNeueBuchungNachStart = _bNeueBuchungNachStart;
        }

        /// <summary>
        /// After a successful booking in chained mode, a one-shot timer (the callback returns
        /// false) opens a fresh view for the same service after 250 ms. The new view is again
        /// chained, so the cycle goes on until a booking does not succeed.
        /// </summary>
        private void OnDoneNeuesMaterial(CSuccessResult Result)
        {
            if ( m_bNeueBuchungNachStart && CSuccessResult.Success(Result))
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
                {
                    m_Parent.StartNewPage(new CBucheMaterialAufLeistungView(m_Parent, m_Item, m_BautagebuchDoc,true), true);
                    return (false);
                });
            }

        }

        protected override CTabHeaderCtrlItem_MaterialdateiWahl CreateTabMaterialdateiWahl()
        {
            return new CBucheMaterialAufLeistungTab_MaterialdateiWahl(this);
        }

        protected override CTabHeaderCtrlItem_MaterialWahl CreateTabMaterialWahl()
        {
            return new CBucheMaterialAufLeistungTab_MaterialWahl(this);
        }

        protected override CTabHeaderCtrlItem_MaterialMenge CreateTabMaterialMenge()
        {
            return new CBucheMaterialAufLeistungTab_MaterialMenge(this);
        }

        /// <summary>
        /// Adds nothing, so the material-file choice tab is left out of this dialog.
        /// </summary>
        protected override void AddTabMaterialdateiWahl(IList<ITabbedDialogBaseTab> Array)
        {
        }

        /// <summary>
        /// Copies the service's Leistung GUID into each new consumption item, linking the booking
        /// to that service.
        /// </summary>
        protected override XmlElementVerbrauchtesMaterial CreateNewItem()
        {
            XmlElementVerbrauchtesMaterial Item = base.CreateNewItem();
            Item.m_XmlLeistungGuid.Value = m_Item.m_XmlLeistungGuid.Value;
            return (Item);
        }
    }




    class CBucheMaschinenAufLeistungTab_MaschinenWahl : CTabHeaderCtrlItem_MaschinenWahl
    {
        CBucheMaschinenAufLeistungView m_BucheMashinenAufLeistungView;

        public CBucheMaschinenAufLeistungTab_MaschinenWahl(CBucheMaschinenAufLeistungView _Parent) : base(_Parent)
        {
            m_BucheMashinenAufLeistungView = _Parent;
        }

        public override Boolean NeedsDataProcessingInBackground_ReEnterTab()
        {
            return false;
        }

        /// <summary>
        /// Builds machine choices from the service's posting machines, copying name, unit,
        /// currency, amount and demand; no null check guards m_XmlPosten.
        /// </summary>
        protected override CSuccessResult LoadDataInBK(List<CGewaehlteMaschine> Result)
        {
            foreach (XmlElementPosten_Maschine MaschinenIch in m_BucheMashinenAufLeistungView.m_Item.m_XmlPosten.m_XmlMaschinenArray.GetList())
            {
                PelbeRen.ZeitmgmtBase.XMLElement.XmlElementMaschinenItem Maschine = new PelbeRen.ZeitmgmtBase.XMLElement.XmlElementMaschinenItem();
                Maschine.m_XmlBezeichnung.Value = MaschinenIch.m_XmlBezeichnung.Value;
                Maschine.m_XmlEinheit.Value = MaschinenIch.m_XmlEinheit.Value;
                Maschine.m_XmlWaehrung.Value = MaschinenIch.m_XmlWaehrung.Value;
                Maschine.m_XmlBetrag.Value = MaschinenIch.m_XmlBetrag.Value;
                Maschine.m_XmlBedarf.Value = MaschinenIch.m_XmlBedarf.Value;
                if (!HatAehnlicheMaschine(Maschine, Result))
                    Result.Add(new CGewaehlteMaschine(Maschine, m_LabelCurrentSelections));
            }
            return CSuccessResult.OK();
        }

        /// <summary>
        /// Machines count as equal when unit and name match, ignoring case; the amounts are not
        /// compared.
        /// </summary>
        static Boolean HatAehnlicheMaschine(PelbeRen.ZeitmgmtBase.XMLElement.XmlElementMaschinenItem Maschine, List<CGewaehlteMaschine> Array)
        {
            foreach (CGewaehlteMaschine ich in Array)
            {
                if (CCompare.CompareNoCase(ich.m_Item.m_XmlEinheit.Value, Maschine.m_XmlEinheit.Value) == 0 &&
                    CCompare.CompareNoCase(ich.m_Item.m_XmlBezeichnung.Value, Maschine.m_XmlBezeichnung.Value) == 0)
                    return true;
            }
            return false;
        }
    }




    class CBucheMaschinenAufLeistungTab_MaschinenMenge : CTabHeaderCtrlItem_MaschinenMenge
    {
        CBucheMaschinenAufLeistungView m_BucheMaschinenAufLeistungView;

        public CBucheMaschinenAufLeistungTab_MaschinenMenge(CBucheMaschinenAufLeistungView _Parent) : base(_Parent)
        {
            m_BucheMaschinenAufLeistungView = _Parent;
        }

    }





}
