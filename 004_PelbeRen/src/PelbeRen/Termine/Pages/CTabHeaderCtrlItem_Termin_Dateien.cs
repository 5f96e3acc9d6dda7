/*
 * Edit tab that lists the files attached to an appointment, both documents and other files, each
 * with a checkbox. InitFrom fills m_Data from the appointment's two lists, skipping any name
 * already present regardless of case. OnUpdateData writes the checked entries back into the given
 * item, each into the list that matches its type. The tab is shown only when it has entries, and
 * NeedData reports it as not required.
 */
using System.Collections.Generic;

using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using Xamarin.Forms;

namespace PelbeRen.Termine.Pages
{
    /// <summary>
    /// Dokumente, Sonstige Dateien
    /// </summary>
    public class CTabHeaderCtrlItem_Termin_Dateien : CTabHeaderCtrlItem_ListViewMitSuche<CTerminSonstigeDatei>, ITabEditTerminItem
    {
        private PageBaseWithProgress m_Parent;
        public List<CTerminSonstigeDatei> m_Data = new List<CTerminSonstigeDatei>();

        public CTabHeaderCtrlItem_Termin_Dateien(PageBaseWithProgress _Parent) : base("Dateien")
        {
            m_Parent = _Parent;
        }

        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        public bool HasData(out string Fehlermeldung)
        {
            Fehlermeldung = "";
            // HasData is true only when at least one file is listed. The message is always empty,
            // even when it returns false.
            return m_Data.Count > 0;
        }

        public bool NeedData()
        {
            return false;
        }

        protected override DataTemplate CreateDataTemplate()
        {
            return CSimpleListEntry_OneLineLeftRight.CreateDataTemplate();
        }

        protected override IList<CTerminSonstigeDatei> GetBaseDataArray()
        {
            return m_Data;
        }

        protected override CSuccessResult HabeDatenGeladen()
        {
            return CSuccessResult.OK();
        }

        /// <summary>
        /// Names are compared without regard to case, so "A.pdf" and "a.pdf" count as the same
        /// file.
        /// </summary>
        bool HabeDocument(string DocName)
        {
            foreach (CTerminSonstigeDatei item in m_Data)
            {
                if ( CCompare.CompareNoCase(item.m_FileName, DocName) == 0 )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A name already listed is ignored, so its first entry keeps its document flag.
        /// </summary>
        void AddDocument(string DocName, bool _bDokument)
        {
            if (HabeDocument(DocName))
            {
                return;
            }
            m_Data.Add(new CTerminSonstigeDatei(DocName, _bDokument));
        }

        void AddDocumente(List<string> DocNamen, bool _bDokument)
        {
            foreach (var item in DocNamen)
            {
                AddDocument(item, _bDokument);
            }
        }

        public override bool IsVisible()
        {
            return m_Data.Count > 0;
        }

        public void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            // Documents are added before other files. A name that appears in both lists therefore
            // stays a document.
            AddDocumente(InitalItem.m_XmlDokumente.GetList(), true);
            AddDocumente(InitalItem.m_XmlSonstigeDateien.GetList(), false);
        }

        /// <summary>
        /// Files the user unchecked are left out. Checked names are appended to Item's lists, which
        /// are not cleared here.
        /// </summary>
        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            foreach (var item in m_Data)
            {
                if ( item.m_bDateiAusgewaehlt )
                {
                    if ( item.m_bDokument )
                    {
                        Item.m_XmlDokumente.GetList().Add(item.m_FileName);
                    }
                    else
                    {
                        Item.m_XmlSonstigeDateien.GetList().Add(item.m_FileName);
                    }
                }
            }
            return CSuccessResult.OK();
        }
    }
}
