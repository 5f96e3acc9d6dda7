using System;
using System.Net;
using ObbeNex.DocView;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// An entry that opens an address in the device's maps app (a "geo:" link with the address as
    /// query); the text is the address.
    /// </summary>
    public class CFrameContent_ActionListItem_Map : CFrameContent_ActionListItem
    {
        protected string m_Strasse, m_Plz, m_Ort;

        public CFrameContent_ActionListItem_Map(string _Title, string _Strasse, string _Plz, string _Ort)
            : base(_Title, (_Strasse + "\n" + _Plz + " " + _Ort).Trim())
        {
            m_Strasse = _Strasse ?? "";
            m_Plz = _Plz ?? "";
            m_Ort = _Ort ?? "";
            m_Action = DoAction;
        }

        /// <summary>Street and at least postcode or town are known.</summary>
        public bool HasAddress()
        {
            return m_Strasse.Trim().Length > 0 && (m_Plz.Trim().Length > 0 || m_Ort.Trim().Length > 0);
        }

        public string GetAddressQuery()
        {
            return (m_Strasse + ", " + m_Plz + " " + m_Ort).Trim(' ', ',');
        }

        public virtual void DoAction()
        {
            Device.OpenUri(new Uri("geo:0,0?q=" + WebUtility.UrlEncode(GetAddressQuery())));
        }
    }

    /// <summary>The site address of an order, opened in the maps app.</summary>
    public class CFrameContent_ActionListItem_ShowAddress : CFrameContent_ActionListItem_Map
    {
        public CFrameContent_ActionListItem_ShowAddress(string _Strasse, string _Plz, string _Ort, string _Title)
            : base(_Title, _Strasse, _Plz, _Ort)
        {
        }
    }
}
