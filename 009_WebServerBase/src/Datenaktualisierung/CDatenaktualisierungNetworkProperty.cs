/*
 * Holds one network setting per data kind and builds the settings page frames that edit it, plus
 * the frame for the background interval. Each property stores its choice as an integer string,
 * through GetValueAsString and SetValueFromString. GetAuswahl supplies both the picker's texts and
 * the values the picker writes back into m_Value. Each frame marks the page as modified through
 * its optional PageOkCancelHelper. IstVerbindungMetered judges the current connection from the
 * running network interfaces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// The user's network setting for one kind of data (stored under its key): never, always,
    /// not on a metered connection, or only in the foreground update; a Boolean setting is on
    /// (Always) or off (Never).
    /// </summary>
    public class CDatenaktualisierungNetworkProperty : CAppPropertyBase
    {
        /// <summary>
        /// Decides whether the user may see and change the setting; a null delegate counts as
        /// allowed.
        /// </summary>
        public delegate bool T_HasZugriffsRechtFct();

        /// <summary>For steps that run on every network; not stored.</summary>
        public static readonly CDatenaktualisierungNetworkProperty Always = new CDatenaktualisierungNetworkProperty(null, "", "", "", T_DatenaktualisierungNetworkTyp.Always, () => true);

        public readonly string m_Kategorie;
        public readonly string m_Title;
        /// <summary>
        /// For a Boolean setting only Always (on) and Never (off) are offered.
        /// </summary>
        public T_DatenaktualisierungNetworkTyp m_Value;
        /// <summary>
        /// Remembers that Default was Boolean, since the constructor never keeps Boolean itself as
        /// the value.
        /// </summary>
        internal readonly bool m_bBoolean;
        readonly T_HasZugriffsRechtFct m_HasZugriffsRechtFct;

        public CDatenaktualisierungNetworkProperty(CAppProperties Parent, string _Kategorie, string _Title, string Key, T_DatenaktualisierungNetworkTyp Default, T_HasZugriffsRechtFct HasZugriffsRechtFct)
            : base(Parent, Key)
        {
            m_Kategorie = _Kategorie;
            m_Title = _Title;
            // Example: Default Boolean gives m_bBoolean true and m_Value Always (on); Default
            // NotMetered gives m_bBoolean false and m_Value NotMetered.
            m_bBoolean = Default == T_DatenaktualisierungNetworkTyp.Boolean;
            m_Value = m_bBoolean ? T_DatenaktualisierungNetworkTyp.Always : Default;
            m_HasZugriffsRechtFct = HasZugriffsRechtFct;
        }

        /// <summary>The user may see and change this setting.</summary>
        public bool m_bHasZugriffsRecht => m_HasZugriffsRechtFct == null || m_HasZugriffsRechtFct();

        public override string GetValueAsString()
        {
            // Writes the enum's integer, which SetValueFromString parses back.
            return ((int)m_Value).ToString();
        }

        public override void SetValueFromString(string Value)
        {
            // Text that is not an integer leaves m_Value at its current value, e.g. the
            // constructor default.
            if (int.TryParse(Value, out int v))
                m_Value = (T_DatenaktualisierungNetworkTyp)v;
        }

        /// <summary>The choices the settings page offers for this property.</summary>
        internal List<(T_DatenaktualisierungNetworkTyp Typ, string Text)> GetAuswahl()
        {
            // The list order sets the picker indices: 0 is "ein", 1 is "aus".
            if (m_bBoolean)
                return new List<(T_DatenaktualisierungNetworkTyp, string)> { (T_DatenaktualisierungNetworkTyp.Always, "ein"), (T_DatenaktualisierungNetworkTyp.Never, "aus") };
            return new List<(T_DatenaktualisierungNetworkTyp, string)>
            {
                (T_DatenaktualisierungNetworkTyp.Never, "nie"),
                (T_DatenaktualisierungNetworkTyp.Always, "immer"),
                (T_DatenaktualisierungNetworkTyp.NotMetered, "nicht bei getakteter Verbindung (mobile Daten)"),
                (T_DatenaktualisierungNetworkTyp.NotBackground, "nur bei manueller Aktualisierung"),
            };
        }

        /// <summary>
        /// The device is online only through a mobile network (no running Ethernet or WLAN
        /// interface), which is charged by volume.
        /// </summary>
        internal static bool IstVerbindungMetered()
        {
            // Counts only interfaces that are up, leaving out loopback.
            var Aktiv = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.NetworkInterfaceType).ToList();
            bool bMobil = Aktiv.Any(t => t == NetworkInterfaceType.Wwanpp || t == NetworkInterfaceType.Wwanpp2 || t == NetworkInterfaceType.Ppp);
            bool bFest = Aktiv.Any(t => t == NetworkInterfaceType.Ethernet || t == NetworkInterfaceType.Wireless80211 || t == NetworkInterfaceType.GigabitEthernet || t == NetworkInterfaceType.FastEthernetT);
            // Example: with only a Ppp interface up the result is true; with Ppp and Wireless80211
            // up it is false; with no interface up it is false.
            return bMobil && !bFest;
        }
    }

    /// <summary>One settings frame with the category tab it belongs to.</summary>
    public class CDatenaktualisierungConfig_FrameContent
    {
        public CFrameContent m_FrameContent;
        public string m_Kategorie;

        public CDatenaktualisierungConfig_FrameContent(CFrameContent _FrameContent, string _Kategorie)
        {
            m_FrameContent = _FrameContent;
            m_Kategorie = _Kategorie;
        }
    }

    /// <summary>Chooses the network setting of one property; a choice is taken over at once.</summary>
    public class CDatenaktualisierungNetworkProperty_FrameContent : CFrameContent
    {
        readonly CDatenaktualisierungNetworkProperty m_Property;
        readonly PageOkCancelHelper m_OkCancelHelper;

        public CDatenaktualisierungNetworkProperty_FrameContent(CDatenaktualisierungNetworkProperty _Property, PageBaseWithProgress _Parent, string _Title, PageOkCancelHelper _OkCancelHelper)
            : base(_Parent, _Title)
        {
            m_Property = _Property;
            m_OkCancelHelper = _OkCancelHelper;
        }

        protected override View CreateContent()
        {
            // The picker texts and the handler's index lookup both use this one list, so a picker
            // index maps straight to its Typ.
            var Auswahl = m_Property.GetAuswahl();
            var Picker = new Picker { ItemsSource = Auswahl.Select(a => a.Text).ToList() };
            // FindIndex gives -1 when m_Value is not among the choices, and the picker then shows
            // no selection.
            Picker.SelectedIndex = Auswahl.FindIndex(a => a.Typ == m_Property.m_Value);
            Picker.SelectedIndexChanged += (s, e) =>
            {
                // Skips -1, which the picker reports when nothing is selected.
                if (Picker.SelectedIndex >= 0)
                    m_Property.m_Value = Auswahl[Picker.SelectedIndex].Typ;
                // The page is flagged as modified on every change event, even when nothing is
                // selected; with no helper nothing is flagged.
                m_OkCancelHelper?.SetModified();
            };
            return Picker;
        }
    }

    /// <summary>The interval of the background update in minutes (at least 15).</summary>
    public class CDatenaktualisierungBKTime_FrameContent : CFrameContent
    {
        const int MinMinuten = 15;
        readonly CAppPropertyInteger m_Property;
        readonly bool m_bHasAktualisierungImHintergrund;
        readonly PageOkCancelHelper m_OkCancelHelper;

        public CDatenaktualisierungBKTime_FrameContent(CAppPropertyInteger _Property, PageBaseWithProgress _Parent, PageOkCancelHelper _OkCancelHelper, bool _bHasAktualisierungImHintergrund)
            : base(_Parent, "Aktualisierung im Hintergrund")
        {
            m_Property = _Property;
            m_OkCancelHelper = _OkCancelHelper;
            m_bHasAktualisierungImHintergrund = _bHasAktualisierungImHintergrund;
        }

        protected override View CreateContent()
        {
            // Without a background update only a notice is shown, so the property cannot be
            // changed here.
            if (!m_bHasAktualisierungImHintergrund)
                return CCommon.CreateTextLabel("Auf diesem Gerät gibt es keine Aktualisierung im Hintergrund.");
            // The entry starts with the stored minutes.
            Entry Eingabe = CCommon.CreateEntry(m_Property.m_Value.ToString());
            Eingabe.Keyboard = Keyboard.Numeric;
            Eingabe.TextChanged += (s, e) =>
            {
                // Example: "10" or "abc" leaves the value unchanged, while "30" stores 30; the
                // page is marked modified in every case.
                if (int.TryParse(e.NewTextValue, out int Minuten) && Minuten >= MinMinuten)
                    m_Property.m_Value = Minuten;
                m_OkCancelHelper?.SetModified();
            };
            // The label naming the minimum sits above the entry.
            return new StackLayout { Children = { CCommon.CreateTextLabel("alle ... Minuten (mindestens " + MinMinuten + ")"), Eingabe } };
        }
    }
}
