/*
 * Runs server downloads for a file-download page as direct updates. Both classes build their steps
 * in AddAktualisierungen through factory methods of PageStammdatenDateiDownload. They report back
 * in OnCompleted by writing into the page's fields: the list class copies the fetched list into
 * m_Parent.m_Dateiliste, and the content class sets m_bDownloadCompleted. The content download
 * always adds a fresh file-list step ahead of the content step, which is built on that list.
 */
using System;
using System.Collections.Generic;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.XMLElement;

namespace PelbeRen.Pages
{
    /// <summary>
    /// Downloads one file of the server's list into its sub-folder: the file list first, then the
    /// file itself (even on a metered or switched-off connection, since the user asked for it).
    /// Afterwards the page asks whether to fetch another file.
    /// </summary>
    class CAktualisierungDirect_Download_DateiContent : CAktualisierungDirect
    {
        readonly PageStammdatenDateiDownload m_Parent;
        readonly List<string> m_SubDir;
        readonly XmlElement_Dateiliste_Item m_Item;
        CDatenaktualisierung_DateiContentHelper m_DateiContentHelper;

        internal CAktualisierungDirect_Download_DateiContent(PageStammdatenDateiDownload _Parent, List<string> _SubDir, XmlElement_Dateiliste_Item _Item)
        {
            m_Parent = _Parent;
            m_SubDir = _SubDir;
            m_Item = _Item;
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            // A new list step is made for each run and the content helper is built on it, so the
            // list goes into Liste first.
            CDatenaktualisierung_Dateiliste Dateiliste = m_Parent.CreateDatenaktualisierung_Dateiliste(AssistentSchritt);
            m_DateiContentHelper = new CDatenaktualisierung_DateiContentHelper(AssistentSchritt, m_SubDir, m_Item, m_Parent.CreateDatenaktualisierung_DateiContent(AssistentSchritt, Dateiliste));
            // Only the content helper gets this flag; the list step created alongside it keeps its
            // normal network rules.
            m_DateiContentHelper.m_bIgnoreMeteredOderAusgeschaltet = true;
            m_DateiContentHelper.m_Bezeichnung = m_Item.m_XmlFName.Value + " herunterladen";
            Liste.Add(Dateiliste);
            Liste.Add(m_DateiContentHelper);
        }

        protected override void OnCompleted()
        {
            // Reports false when AddAktualisierungen never ran (the helper is still null) or when
            // the download did not succeed.
            m_Parent.m_bDownloadCompleted = m_DateiContentHelper != null && m_DateiContentHelper.IstErfolgreich();
        }

        protected override String GetTitle()
        {
            return "Download " + m_Item.m_XmlFName.Value;
        }
    }

    /// <summary>
    /// Fetches the server's file list (with sub-folders) for the page to browse.
    /// </summary>
    class CAktualisierungDirect_Download_Dateiliste : CAktualisierungDirect
    {
        readonly PageStammdatenDateiDownload m_Parent;
        CDatenaktualisierung_Dateiliste m_Dateiliste;

        internal CAktualisierungDirect_Download_Dateiliste(PageStammdatenDateiDownload _Parent)
        {
            m_Parent = _Parent;
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            m_Dateiliste = m_Parent.CreateDatenaktualisierung_Dateiliste(AssistentSchritt);
            // Unlike the list step inside the content download, this one also runs on a metered or
            // switched-off connection.
            m_Dateiliste.m_bIgnoreMeteredOderAusgeschaltet = true;
            Liste.Add(m_Dateiliste);
        }

        protected override void OnCompleted()
        {
            // On failure the page keeps its previous list. On success the list is replaced in
            // place, not appended to, so the page's list object stays the same.
            if (m_Dateiliste != null && m_Dateiliste.IstErfolgreich())
            {
                m_Parent.m_Dateiliste.Clear();
                m_Parent.m_Dateiliste.AddRange(m_Dateiliste.m_Dateiliste);
            }
        }

        protected override String GetTitle()
        {
            return "Dateiliste";
        }
    }
}
