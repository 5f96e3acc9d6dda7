/*
 * Describes the XML form of internal mails and of their lists, and derives the values shown on a
 * mail's list card. Every element class registers its parts in UpdateComponentsForLoadOrSave,
 * which is used for both loading and saving, so both directions use the same short tag names.
 * Whether a mail counts as sent or received is worked out each time by comparing its sender with
 * the logged-in user's name. The card properties (direction, bold text, margins and icons) follow
 * from that direction and from m_XmlGelesen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using SysaLin;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.XMLElement
{
    /// <summary>A list of timestamps (one per element, the timestamp format of the protocol).</summary>
    public class XmlElementValueList_Zeitstempel : XmlElementValueListBase<DateTime>
    {
        public XmlElementValueList_Zeitstempel(string _ListArrayName, string _ListElemName = "") : base(_ListArrayName, _ListElemName)
        {
        }

        protected override CSuccessResult ReadItem(int MainVersion, XElement ItemElement, out DateTime Item)
        {
            // A value without a zone is taken as UTC, and a value with an offset is moved to UTC,
            // e.g. "+02:00" is shifted back two hours. Surrounding spaces are trimmed first.
            if (DateTime.TryParse(ItemElement.Value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out Item))
                return CSuccessResult.OK();
            // An unreadable timestamp fails the whole item with an error naming the raw text.
            return CSuccessResult.Fehler("Ungültiger Zeitstempel: " + ItemElement.Value);
        }

        protected override CSuccessResult WriteItem(int MainVersion, DateTime Item, XElement ItemElement)
        {
            // Written back in the protocol's timestamp format, so a value read in is written out
            // in that form too.
            ItemElement.Value = XmlElementDataValueZeitstempel.GetZeitstempelAsString(Item);
            return CSuccessResult.OK();
        }
    }

    /// <summary>A file attached to an iMail, as Base64 (or the ":Document:" placeholder).</summary>
    public class XmlElementInterneMailDatei : XmlElementComplexData
    {
        /// <summary>
        /// Tag "N" holds the file name and "B" its content as Base64.
        /// </summary>
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");
        public XmlElementDataValueString m_XmlBase64 = new XmlElementDataValueString("B");

        public XmlElementInterneMailDatei() : base("IT")
        {
        }

        /// <summary>
        /// The same two parts are registered whether bSave is set or not, so loading and saving
        /// agree.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlBase64);
        }
    }

    /// <summary>
    /// One internal mail: GUID, sender, recipient, time, message, the documents it is about,
    /// external parties, photos and files. m_XmlGelesen is "I have read it" for a received mail
    /// and "the recipient has read it" for a sent one. The m_* properties feed the list card.
    /// </summary>
    public class XmlElementInterneMailItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlGuid = new XmlElementDataValueString("G");
        public XmlElementDataValueString m_XmlSender = new XmlElementDataValueString("S");
        public XmlElementDataValueString m_XmlEmpfaenger = new XmlElementDataValueString("E");
        public XmlElementDataValueZeitstempel m_XmlTimestamp = new XmlElementDataValueZeitstempel("T");
        public XmlElementDataValueString m_XmlNachricht = new XmlElementDataValueString("N");
        /// <summary>
        /// False when the element is absent.
        /// </summary>
        public XmlElementDataValueBoolean m_XmlGelesen = new XmlElementDataValueBoolean("GL", false);
        public XmlElementDataValueZeitstempel m_XmlGelesenZeitstempel = new XmlElementDataValueZeitstempel("GZ");
        public XmlElementValueList_String m_XmlDokumente = new XmlElementValueList_String("DOK", "IT");
        public XmlElementValueList_String m_XmlExtBeteiligte = new XmlElementValueList_String("EXT", "IT");
        public XmlElementValueList_ComplexData<XmlElementInterneMailDatei> m_XmlFotos = new XmlElementValueList_ComplexData<XmlElementInterneMailDatei>("FO", "IT");
        public XmlElementValueList_ComplexData<XmlElementInterneMailDatei> m_XmlDateien = new XmlElementValueList_ComplexData<XmlElementInterneMailDatei>("DA", "IT");

        /// <summary>Day heading of the list card; set by the view on the rows as shown (after the filters).</summary>
        public string m_UeberschriftText { get; set; } = "";
        /// <summary>
        /// Set by the view together with m_UeberschriftText, to show a day heading only on some
        /// cards.
        /// </summary>
        public bool m_IstUeberschriftSichtbar { get; set; }

        public XmlElementInterneMailItem() : base("IT")
        {
        }

        /// <summary>
        /// Loading and saving use this same list of parts.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlGuid);
            AddXmlElement(m_XmlSender);
            AddXmlElement(m_XmlEmpfaenger);
            AddXmlElement(m_XmlTimestamp);
            AddXmlElement(m_XmlNachricht);
            AddXmlElement(m_XmlGelesen);
            AddXmlElement(m_XmlGelesenZeitstempel);
            AddXmlElement(m_XmlDokumente);
            AddXmlElement(m_XmlExtBeteiligte);
            AddXmlElement(m_XmlFotos);
            AddXmlElement(m_XmlDateien);
        }

        public string GetAsXMLString()
        {
            // The item is written under a throwaway "X" element, and only its first child, the
            // item's own element, is returned, on one line without formatting.
            XElement e = new XElement("X");
            WriteTo(1, e, true);
            return e.FirstNode.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The login's name in the personnel list, without its " (M)"/" (A)" marker.</summary>
        public static string GetEigenerName()
        {
            // A missing login name becomes an empty name, so the comparison in IstGesendeteIMail
            // never sees null.
            return CNutzerNameKonverter.Ohne_M_A_Kennzeichen(CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer ?? "");
        }

        public string SenderNameKurz => CNutzerNameKonverter.Ohne_M_A_Kennzeichen(m_XmlSender.Value);
        public string EmpfaengerNameKurz => CNutzerNameKonverter.Ohne_M_A_Kennzeichen(m_XmlEmpfaenger.Value);

        public bool IstGesendeteIMail()
        {
            // Sent means the sender's short name equals one's own name, ignoring case. Sender
            // names with a different marker still match, because the marker is removed on both
            // sides.
            return CCompare.CompareNoCase(SenderNameKurz, GetEigenerName()) == 0;
        }

        public bool IstEmpfangeneIMail()
        {
            // Any mail not sent by oneself counts as received, including a mail whose sender is
            // empty.
            return !IstGesendeteIMail();
        }

        public bool MatchDokument(string DocName)
        {
            // True when any listed document matches the name, ignoring case. An empty list gives
            // false.
            return m_XmlDokumente.GetList().Any(d => CCompare.CompareNoCase(d, DocName) == 0);
        }

        bool HatAnhang => m_XmlFotos.GetList().Count > 0 || m_XmlDateien.GetList().Count > 0 || m_XmlDokumente.GetList().Count > 0;

        /// <summary>
        /// A received mail names its sender ("von …"), a sent one its recipient ("an …").
        /// </summary>
        public string m_Zeile1Text => IstEmpfangeneIMail() ? "von " + SenderNameKurz : "an " + EmpfaengerNameKurz;

        public string m_Zeile2Text
        {
            get
            {
                string Nachricht = m_XmlNachricht.Value ?? "";
                // Only the first line of the message is shown. "Hallo\r\nGruß" gives "Hallo" after
                // the time text.
                int p = Nachricht.IndexOfAny(new[] { '\r', '\n' });
                return m_XmlTimestamp.GetZeitstempelAlsText() + "  " + (p >= 0 ? Nachricht.Substring(0, p) : Nachricht);
            }
        }

        /// <summary>
        /// Only received mails that are not yet read appear in bold.
        /// </summary>
        public FontAttributes m_TextFontAttributes => IstEmpfangeneIMail() && !m_XmlGelesen.Value ? FontAttributes.Bold : FontAttributes.None;
        public LayoutOptions m_HorizontalOptions => IstGesendeteIMail() ? LayoutOptions.End : LayoutOptions.Start;
        public LayoutOptions m_FrameHorizontalOption => IstGesendeteIMail() ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand;

        /// <summary>
        /// The card's margin as a share of the list width: sent mails keep the left fifth free,
        /// received mails the right fifth (CFrameMarginValueConverter turns it into points).
        /// </summary>
        public Thickness m_RelativeFrameMargin => IstGesendeteIMail() ? new Thickness(0.2, 0, 0, 0) : new Thickness(0, 0, 0.2, 0);

        public string m_IconDateianhangID => "anhang.png";
        public bool m_IsIconDateianhangVisible => HatAnhang;
        public string m_IconGesendetHabeRueckID => "gelesen.png";
        /// <summary>
        /// Exactly one of the four status icons below is visible for each mail, since sent and
        /// received exclude each other and m_XmlGelesen is either true or false.
        /// </summary>
        public bool m_IsIconGesendetHabeRueckVisible => IstGesendeteIMail() && m_XmlGelesen.Value;
        public string m_IconGesendetWarteAufRueckID => "warten.png";
        public bool m_IsIconGesendetWarteAufRueckVisible => IstGesendeteIMail() && !m_XmlGelesen.Value;
        public string m_IconGelesenID => "gelesen.png";
        /// <summary>
        /// The attachment icon is separate from the four status icons and may show alongside any of
        /// them.
        /// </summary>
        public bool m_IsIconGelesenVisible => IstEmpfangeneIMail() && m_XmlGelesen.Value;
        public string m_IconUngelesenID => "ungelesen.png";
        public bool m_IsIconUngelesenVisible => IstEmpfangeneIMail() && !m_XmlGelesen.Value;
    }

    /// <summary>The mails of an answer or a file ("IML" list).</summary>
    public class XmlElementInterneMailItemArray : XmlElementValueList_ComplexData<XmlElementInterneMailItem>
    {
        /// <summary>
        /// "IML" names the list and "IT" each mail in it.
        /// </summary>
        public XmlElementInterneMailItemArray() : base("IML", "IT")
        {
        }
    }
}
