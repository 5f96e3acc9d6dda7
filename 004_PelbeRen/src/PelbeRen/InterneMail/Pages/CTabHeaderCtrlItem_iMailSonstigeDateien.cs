/*
 * Tab listing further file attachments, each shown as one row with the file name on the left and
 * its size on the right, plus a checkbox that starts checked. CIMailSonstigeDatei holds base64
 * content and a file name. The constant placeholder in m_Base64Data marks an entry that refers to
 * a document by name instead of carrying content. AddDocument appends such a placeholder entry
 * unless one with the same name, compared case-insensitively, already exists.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using ObbeNex.Controls;
using ObbeNex.Pages;
using ObbeNex.Base;

namespace PelbeRen.InterneMail.Pages
{
    public class CIMailSonstigeDatei : CSimpleListEntry_OneLineLeftRight, IMatchSuchbegriff, IComparable
    {
        public const string m_strBase64PlatzhalterDokument = ":Document:";
        public string m_Base64Data = "";
        public string m_FileName = "";
        public bool m_bDateiAusgewaehlt = true;

        public CIMailSonstigeDatei(String _Base64Data, String _FileName)
        {
            m_Base64Data = _Base64Data;
            m_FileName = _FileName;
        }
        public bool Match(string Suchbegriff)
        {
            return CCommon.Contains(m_FileName, Suchbegriff);
        }
        /// <summary>
        /// Orders by file name, case-insensitively; any other kind of object compares as equal.
        /// </summary>
        public int CompareTo(object _obj)
        {
            if (_obj is CIMailSonstigeDatei)
            {
                CIMailSonstigeDatei obj = _obj as CIMailSonstigeDatei;
                return CCompare.CompareNoCase(m_FileName, obj.m_FileName);
            }
            else
                return 0;
        }
        protected override string GetTextLeft()
        {
            return m_FileName;
        }
        /// <summary>
        /// The size is derived from the base64 length as three quarters of it; e.g. 4000 characters
        /// shows as 3000 bytes. Placeholder entries show no size.
        /// </summary>
        protected override string GetTextRight()
        {
            if (m_Base64Data == m_strBase64PlatzhalterDokument)
                return "";
            return CFileHelper.GetFileSizeText(m_Base64Data.Length * 3 / 4);
        }

        protected override bool GetIsChecked()
        {
            return m_bDateiAusgewaehlt;
        }
        protected override bool GetIsCheckboxVisible()
        {
            return true;
        }
        protected override bool GetIsCheckboxEnabled()
        {
            return true;
        }
        /// <summary>
        /// The checkbox state is kept in m_bDateiAusgewaehlt, so rows can be deselected without
        /// being removed from m_Data.
        /// </summary>
        protected override void OnCheckedChanged(bool bNewValue)
        {
            m_bDateiAusgewaehlt = bNewValue;
        }
    }
    public class CTabHeaderCtrlItem_iMailSonstigeDateien : CTabHeaderCtrlItem_ListViewMitSuche<CIMailSonstigeDatei>
            , ITabbedDialogBaseTab
    {
        PageBaseWithProgress m_Parent;
        public List<CIMailSonstigeDatei> m_Data = new List<CIMailSonstigeDatei>();

        public CTabHeaderCtrlItem_iMailSonstigeDateien(PageBaseWithProgress _Parent) : base("Dateien")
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
            return (m_Data.Count > 0);
        }
        public bool NeedData()
        {
            return false;
        }
        protected override DataTemplate CreateDataTemplate()
        {
            return CSimpleListEntry_OneLineLeftRight.CreateDataTemplate();
        }
        protected override IList<CIMailSonstigeDatei> GetBaseDataArray()
        {
            return m_Data;
        }
        protected override CSuccessResult HabeDatenGeladen()
        {
            return CSuccessResult.OK();
        }
        /// <summary>
        /// Only placeholder entries are checked, so a real file with the same name does not stop a
        /// document entry from being added.
        /// </summary>
        private bool HabeDocument(String DocName)
        {
            foreach (var item in m_Data)
            {
                if (item.m_Base64Data == CIMailSonstigeDatei.m_strBase64PlatzhalterDokument && 
                    CCompare.CompareNoCase(item.m_FileName, DocName) == 0)
                    return true;
            }
            return false;
        }
        internal void AddDocument(string DocName)
        {
            if (HabeDocument(DocName))
                return;
            m_Data.Add(new CIMailSonstigeDatei(CIMailSonstigeDatei.m_strBase64PlatzhalterDokument, DocName));
        }
    }
}
