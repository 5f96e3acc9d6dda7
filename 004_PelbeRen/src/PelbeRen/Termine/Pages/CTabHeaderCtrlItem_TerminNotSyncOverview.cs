/*
 * Overview tabs for appointment changes not yet synced with the server. The base tab walks the
 * view document's PendingUpdateData and keeps the entries that the subclass's IsItemVisible
 * accepts. For each kept entry it builds a description text and wraps it in a CNotSyncItemTermin.
 * That wrapper only turns user actions into commands that call back into its parent tab, to delete
 * the entry or to open a read-only page of its old or new data. The three tabs differ only in
 * title, hint text and filter: errors, warnings, or entries with neither.
 */
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

using PelbeRen.Pages;
using PelbeRen.Termine.DocView;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Termine.XMLElement;
using ObbeNex.XMLHelper;

namespace PelbeRen.Termine.Pages
{
    /// <summary>
    /// List row for one pending update entry. It keeps a reference to the entry in the XML document
    /// so that deleting acts on that entry itself.
    /// </summary>
    public class CNotSyncItemTermin : CNotSyncInfoBase
    {
        public XmlElementTerminUpdateAtServerItem m_UpdateAtServerItem; // der komplette Eintrag im XML-Doc!

        CTabHeaderCtrlItem_TerminNotSyncOverview_Base m_ParentTab;
        public CNotSyncItemTermin(string _NotSyncText, XmlElementTerminUpdateAtServerItem _UpdateAtServerItem, CTabHeaderCtrlItem_TerminNotSyncOverview_Base _ParentTab) : base(_NotSyncText)
        {
            m_UpdateAtServerItem = _UpdateAtServerItem;
            m_ParentTab = _ParentTab;
        }

        public override ICommand GetLoeschenAction()
        {
            return new Command(() =>
            {
                m_ParentTab.ExecuteLoeschen(this);
            });
        }

        public ICommand GetAnzeigenItem(string Tile, XmlElementTermin Data)
        {
            return new Command(() =>
            {
                m_ParentTab.ExecuteAnzeigenItem(Tile, Data);
            });
        }

        /// <summary>
        /// Returns null when the entry has no new data, as for a deletion, so there is no command
        /// for a side that does not exist.
        /// </summary>
        public override ICommand GetAnzeigenNewItem()
        {
            if (!m_UpdateAtServerItem.m_XmlHasNewData.Value) { return null; }
            return GetAnzeigenItem("neuer Eintrag", m_UpdateAtServerItem.m_XmlNewData);
        }

        public override ICommand GetAnzeigenOldItem()
        {
            if (!m_UpdateAtServerItem.m_XmlHasOldData.Value) { return null; }
            return GetAnzeigenItem("alter Eintrag", m_UpdateAtServerItem.m_XmlOldData);
        }
    }

    // tab-header komplett
    public abstract class CTabHeaderCtrlItem_TerminNotSyncOverview_Base : CTabHeaderCtrlItem_NotSyncBase<CNotSyncItemTermin>
    {
        /// <summary>
        /// Source of the pending entries, of the confirmation dialog and of the delete operation.
        /// </summary>
        CTerminView m_TerminView;

        public CTabHeaderCtrlItem_TerminNotSyncOverview_Base(PageBaseWithProgress _ParentContentPage, string _Title, CTerminView _TerminView) : base(_ParentContentPage, _Title)
        {
            m_TerminView = _TerminView;
        }

        /// <summary>
        /// The row text is the date followed by the appointment's line info, both for the change
        /// text and for the comparison below.
        /// </summary>
        static string GetItemText(XmlElementTermin Item)
        {
            return Item.GetDatum().ToString() + " " + Item.GetZeilenInfo(99, true);
        }

        bool IstNurErrinnerungAusgeschaltet(XmlElementTermin Old, XmlElementTermin New)
        {
            // True when the old appointment with its reminder removed equals the new one, so the
            // only change is a reminder being switched off.
            return XmlElementTermin.MakeCopyOhneErinnerung(Old).isEqual(New);
        }

        protected bool IstSyncFehler(XmlElementTerminUpdateAtServerItem Item)
        {
            return !string.IsNullOrEmpty(Item.m_XmlFehlermeldungSyncServer.Value);
        }

        protected bool IstSyncWarnung(XmlElementTerminUpdateAtServerItem Item)
        {
            return !string.IsNullOrEmpty(Item.m_XmlWarnungSyncServer.Value);
        }

        /// <summary>
        /// An entry with both an error and a warning is accepted by both the error and the warning
        /// tab.
        /// </summary>
        protected abstract bool IsItemVisible(XmlElementTerminUpdateAtServerItem Item); // normal = keine Warnung keine Fehler, Fehler Warnung wie erwartet

        protected override void UpdateDataArray()
        {
            foreach (XmlElementTerminUpdateAtServerItem it in m_TerminView.m_TerminDoc.PendingUpdateData)
            {
                if (IsItemVisible(it))
                {
                    StringBuilder Info = new StringBuilder();
                    // Both sides present means a change. If the two row texts are equal, only the
                    // old text is shown, because the difference does not appear in the summary.
                    // Otherwise, a change that only turns the reminder off gets its own wording,
                    // and any other change is shown as "von old auf new".
                    if (it.m_XmlHasOldData.Value && it.m_XmlHasNewData.Value)
                    {
                        Info.Append("Änderung am Server ");
                        string txtOld = GetItemText(it.m_XmlOldData);
                        string txtNew = GetItemText(it.m_XmlNewData);
                        if (CCompare.Compare(txtOld, txtNew) != 0)
                        {
                            if (IstNurErrinnerungAusgeschaltet(it.m_XmlOldData, it.m_XmlNewData))
                            {
                                Info.Append("Erinnerung ausschalten von ");
                                Info.Append(txtOld);
                            }
                            else
                            {
                                Info.Append("von ");
                                Info.Append(txtOld);
                                Info.Append(" auf ");
                                Info.Append(txtNew);
                            }
                        }
                        else
                        {
                            Info.Append(txtOld);
                        }
                    }
                    else if (!it.m_XmlHasOldData.Value && it.m_XmlHasNewData.Value)
                    {
                        Info.Append("Hinzufügen am Server ");
                        Info.Append(GetItemText(it.m_XmlNewData));
                    }
                    else if (it.m_XmlHasOldData.Value && !it.m_XmlHasNewData.Value)
                    {
                        Info.Append("Lösche am Server ");
                        Info.Append(GetItemText(it.m_XmlOldData));
                    }
                    else
                    {
                        // Neither old nor new data: the entry still gets a row, marked as an
                        // internal error.
                        Info.Append("interner Fehler");
                    }
                    // Warning and error messages are appended on separate lines, warning first.
                    if (IstSyncWarnung(it))
                    {
                        Info.Append("\n");
                        Info.Append(it.m_XmlWarnungSyncServer.Value);
                    }
                    if (IstSyncFehler(it))
                    {
                        Info.Append("\n");
                        Info.Append(it.m_XmlFehlermeldungSyncServer.Value);
                    }
                    m_Data.Add(new CNotSyncItemTermin(Info.ToString(), it, this));
                }
            }
        }

        /// <summary>
        /// The wording of the question depends on the tab type: warnings are "ignored", everything
        /// else is "deleted". Refusal returns without changes. UpdateContent runs only after the
        /// removal has been awaited.
        /// </summary>
        public async void ExecuteLoeschen(CNotSyncItemTermin Item)
        {
            string Wasmachen = IsWarnung_NotSyncTabType() ? "\"ignorieren\"" : "löschen";
            if (!await m_TerminView.DisplayAlert("Achtung", "Wirklich den Eintrag " + Wasmachen + "?", "Ja", "Nein")) { return; }
            await m_TerminView.OnLoeschen_DataUpdateAtServer(Item.m_UpdateAtServerItem);
            UpdateContent();
        }

        /// <summary>
        /// Opens a read-only appointment page with the title as its subtitle.
        /// </summary>
        public async void ExecuteAnzeigenItem(string Tile, XmlElementTermin Data)
        {
            await m_ParentContentPage.StartNewPage(new PageTerminContent_ShowOnly(m_TerminView, Tile, Data), true);
        }
    }

    // tabs
    public class CTabHeaderCtrlItem_TerminNotSyncOverview_Fehler : CTabHeaderCtrlItem_TerminNotSyncOverview_Base
    {
        public CTabHeaderCtrlItem_TerminNotSyncOverview_Fehler(PageBaseWithProgress _ParentContentPage, CTerminView _TerminView) : base(_ParentContentPage, "Fehler", _TerminView)
        {
        }

        protected override string GetHinweisText() { return Hinweis_NotSyncFehler; }

        protected override bool IsItemVisible(XmlElementTerminUpdateAtServerItem Item) { return IstSyncFehler(Item); }
    }

    public class CTabHeaderCtrlItem_TerminNotSyncOverview_Normal : CTabHeaderCtrlItem_TerminNotSyncOverview_Base
    {
        public CTabHeaderCtrlItem_TerminNotSyncOverview_Normal(PageBaseWithProgress _ParentContentPage, CTerminView _TerminView) : base(_ParentContentPage, "Ausstehend", _TerminView)
        {
        }

        protected override string GetHinweisText() { return Hinweis_NotSyncNormalMitLoeschen;  }

        /// <summary>
        /// The default tab shows only entries with neither an error nor a warning message, so each
        /// entry is either here or in at least one of the other two tabs.
        /// </summary>
        protected override bool IsItemVisible(XmlElementTerminUpdateAtServerItem Item) { return !IstSyncFehler(Item)  && !IstSyncWarnung(Item); }
    }

    public class CTabHeaderCtrlItem_TerminNotSyncOverview_Warnung : CTabHeaderCtrlItem_TerminNotSyncOverview_Base
    {
        public CTabHeaderCtrlItem_TerminNotSyncOverview_Warnung(PageBaseWithProgress _ParentContentPage, CTerminView _TerminView) : base(_ParentContentPage, "Warnung", _TerminView)
        {
        }

        protected override string GetHinweisText() { return Hinweis_NotSyncWarnung; }

        protected override bool IsItemVisible(XmlElementTerminUpdateAtServerItem Item) { return IstSyncWarnung(Item); }
    }
}
