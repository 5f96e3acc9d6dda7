/*
 * Abstract tab base for lists of entries not yet synchronised with the server. On each build,
 * GetFrameContentList clears m_Data, lets the subclass refill it through UpdateDataArray, shows
 * the subclass's hint text or an empty-state text, and then adds one frame per entry. The tab kind
 * given to each entry frame is not stored. It is derived by matching the hint text against the
 * public constants, so a subclass must return one of those constants exactly to get normal, error
 * or warning handling.
 */
using WebServerBase.Base;
using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex;
using ObbeNex.DocView;
using PelbeRen.Dokument;
using System;
using SysaLin;
using PelbeRen.Dokument.XMLElement;
using ObbeNex.Pages;
using ObbeNex.Controls;

namespace PelbeRen.Pages
{
    public abstract class CTabHeaderCtrlItem_NotSyncBase<T> : CTabHeaderCtrlItem_FrameContentList where T : CNotSyncInfoBase
    {
        public const string Title_NotSyncNormal = "Ausstehend";
        public const string Title_NotSyncFehler = "Fehler";
        public const string Title_NotSyncWarnung = "Warnung";

        public const string Hinweis_NotSyncNormalOhneLoeschen = "Diese Einträge werden bei der nächsten Verbindung mit dem Server synchronisiert.";
        public const string Hinweis_NotSyncNormalMitLoeschen = Hinweis_NotSyncNormalOhneLoeschen + "\nDiese Einträge nur dann löschen wenn diese mittlerweile obsolet sind.";
        public const string Hinweis_NotSyncFehler = "Diese Einträge konnten nicht mit dem Server synchronisiert werden.\nAbhilfe i.d.R. diese Einträge alle löschen, dann Synchronisieren und Änderung - sofern noch aktuell - erneut vornehmen.";
        public const string Hinweis_NotSyncWarnung = "Diese Einträge wurden mit dem Server synchronisiert, es gibt allerdings Warnungen.\nWarnungen jeweils durchlesen und diese \"ignorieren\".";
        /// <summary>
        /// Entries shown by this tab. The list is rebuilt from scratch on every GetFrameContentList
        /// call, so subclasses fill it only inside UpdateDataArray.
        /// </summary>
        protected List<CNotSyncInfoBase> m_Data = new List<CNotSyncInfoBase>();

        /// <summary>
        /// Maps the hint text to a tab kind by exact string comparison. Both normal hints give
        /// NotSyncNormal, and any other text, including an empty one, gives Other.
        /// </summary>
        protected T_NotSyncTabType GetNotSyncTabType()
        {
            string strHinweis = GetHinweisText();
            if (strHinweis.Equals(Hinweis_NotSyncNormalOhneLoeschen) || strHinweis.Equals(Hinweis_NotSyncNormalMitLoeschen))
                return T_NotSyncTabType.NotSyncNormal;
            else if (strHinweis.Equals(Hinweis_NotSyncFehler))
                return T_NotSyncTabType.NotSyncFehler;
            else if (strHinweis.Equals(Hinweis_NotSyncWarnung))
                return T_NotSyncTabType.NotSyncWarung;
            else
                return T_NotSyncTabType.Other;
        }

        protected bool IsWarnung_NotSyncTabType()
        {
            return GetNotSyncTabType() == T_NotSyncTabType.NotSyncWarung;
        }

        protected abstract void UpdateDataArray();
        protected abstract string GetHinweisText();

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            // Clearing first means UpdateDataArray always starts from an empty list, so rebuilding
            // the tab never shows an entry twice.
            m_Data.Clear();
            UpdateDataArray();
            string strHinweis = GetHinweisText();
            // With no entries, the subclass's hint is replaced by the empty-state text, so a hint
            // frame appears even when GetHinweisText returns nothing.
            if(m_Data.Count == 0) 
                strHinweis = "In dieser Rubrik sind keine Daten enthalten";
            if (!string.IsNullOrEmpty(strHinweis))
            {
                CFrameContent_SimpleText frmCont_HinweisTab = new CFrameContent_SimpleText(m_ParentContentPage, "Hinweis", strHinweis);
                content.Add(frmCont_HinweisTab);
            }
            foreach (var value in m_Data)
            {
                CFrameContent_NotSync frmContNorm = new CFrameContent_NotSync(m_ParentContentPage, "", value.m_NotSyncText, value, GetNotSyncTabType());
                content.Add(frmContNorm);
            }
        }

        public CTabHeaderCtrlItem_NotSyncBase(PageBaseWithProgress _ParentContentPage, string _Title) : base(_ParentContentPage, _Title, null)
        {
        }
    }
}
