/*
 * Adapts one entry of the server file list to the list item base class. Directory flag, size, name
 * and timestamp come from the XML entry, and the file date is hidden. Two bindable properties set
 * the colour and weight of the name from m_bFileExistsLocal, which the download page's BuildList
 * sets before it creates the item.
 */
using WebServerBase.XMLElement;
using ObbeNex.Base;
using Xamarin.Forms;
using System;

namespace PelbeRen.Pages
{
    class CListViewItemFileFromServer : CListViewItemFile
    {
        public XmlElement_Dateiliste_Item m_Item;

        /// <summary>
        /// Passes null to the base because there is no local file. The overrides below supply every
        /// value from m_Item.
        /// </summary>
        public CListViewItemFileFromServer(XmlElement_Dateiliste_Item _Item) : base(null)
        {
            m_Item = _Item;
        }

        protected override bool IsDirectory()
        {
            return m_Item.m_XmlIsDirectory.Value;
        }

        protected override long GetFileLength()
        {
            return m_Item.m_XmlGroesse.Value;
        }

        protected override String GetFileName()
        {
            return m_Item.m_XmlFName.Value;
        }

        protected override bool GetIsVisibleFileDate()
        {
            return false;
        }

        protected override DateTime GetFileLastWriteTime()
        {
            return m_Item.m_XmlZeitstempel.Value;
        }

        /// <summary>
        /// Bound by property name in the download page's InitItemLabel. Files already present
        /// locally are shown in blue, all others in the foreground colour.
        /// </summary>
        public Color m_DisplayName_Color
        {
            get
            {
                if (!m_Item.m_bFileExistsLocal)
                {
                    return ObbeNex.Base.CColors.m_ColorForeground;
                }
                else
                {
                    return ObbeNex.Base.CColors.m_GetBlueColor;
                }
            }
        }

        /// <summary>
        /// Bold marks files that already exist locally, matching the blue colour above.
        /// </summary>
        public FontAttributes m_DisplayName_FontAttribute
        {
            get
            {
                if (!m_Item.m_bFileExistsLocal)
                {
                    return FontAttributes.None;
                }
                else
                {
                    return FontAttributes.Bold;
                }
            }
        }

        protected virtual Color	GetDisplayNameColor()
        {
            return ObbeNex.Base.CColors.m_ColorForeground;
        }
    }
}
