/*
 * One row in the attached-file list. It shows the file name on the left and empty text on the
 * right, with a checkbox that is always visible and enabled. The checkbox is bound to
 * m_bDateiAusgewaehlt, which starts as true, so every file starts selected. Search matches use
 * CCommon.Contains on the file name.
 */
using ObbeNex.Base;
using System;
using Xamarin.Forms;

namespace PelbeRen.Termine.Pages
{
    public class CTerminSonstigeDatei : CSimpleListEntry_OneLineLeftRight, IMatchSuchbegriff, IComparable
    {
        public string m_FileName;
        public bool m_bDokument = true;
        public bool m_bDateiAusgewaehlt = true;

        public CTerminSonstigeDatei(string _FileName, bool _bDokument)
        {
            m_FileName = _FileName;
            m_bDokument = _bDokument;
        }

        public bool Match(string Suchbegriff)
        {
            return CCommon.Contains(m_FileName, Suchbegriff);
        }

        /// <summary>
        /// Names are ordered without regard to case. Any object that is not a CTerminSonstigeDatei
        /// compares as equal (0) instead of throwing.
        /// </summary>
        public int CompareTo(object _obj)
        {
            if (_obj is CTerminSonstigeDatei)
            {
                CTerminSonstigeDatei o = _obj as CTerminSonstigeDatei;
                return CCompare.CompareNoCase(m_FileName, o.m_FileName);
            }
            return 0;
        }

        protected override string GetTextLeft()
        {
            return m_FileName;
        }

        protected override string GetTextRight()
        {
            return "";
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

        protected override void OnCheckedChanged(bool bNewValue)
        {
            m_bDateiAusgewaehlt = bNewValue;
        }
    }
}
