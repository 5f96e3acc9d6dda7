/*
 * Two dialogs that follow the same pattern. The caller sets the public fields, and OnShow copies
 * them into the controls. CanCloseDialogWithOK copies the controls back into the fields and then
 * raises OnOK. An index the pickers cannot show falls back to the first entry.
 */
using System;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.Termine.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Termine.Base
{
    /// <summary>
    /// Reminder on/off and its lead time; the caller sets the fields before showing it, OK writes
    /// the choice back into them and raises OnOK.
    /// </summary>
    public class CDialog_Erinnerung : CDialogBaseCtrl
    {
        /// <summary>
        /// These two arrays run in parallel: picker index i shows m_VorlaufTexte[i] and stores
        /// m_VorlaufMinuten[i]. For example, index 5 shows "1 Stunde vorher" and stores 60. An
        /// entry added to one array needs its partner in the other.
        /// </summary>
        static readonly int[] m_VorlaufMinuten = { 0, 5, 10, 15, 30, 60, 120, 1440 };
        static readonly string[] m_VorlaufTexte = { "pünktlich", "5 Minuten vorher", "10 Minuten vorher", "15 Minuten vorher", "30 Minuten vorher", "1 Stunde vorher", "2 Stunden vorher", "1 Tag vorher" };

        public bool m_bErinnerung;
        public T_ZeitSpanne m_Erinnerungszeit = new T_ZeitSpanne(0, 0, 0);
        public event Action OnOK;

        readonly Switch m_Switch = new Switch();
        readonly Picker m_Picker = new Picker { ItemsSource = m_VorlaufTexte };

        public CDialog_Erinnerung(PageBaseWithProgress _Parent) : base("Erinnerung", false)
        {
            Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { CCommon.CreateLabel("Erinnerung"), m_Switch } });
            Add(m_Picker);
        }

        public override void OnShow()
        {
            m_Switch.IsToggled = m_bErinnerung;
            // The stored seconds are divided by 60 with integer division, so 3600 seconds gives 60
            // and index 5. A lead time that is not in the list, such as 45 minutes, gives -1 and
            // shows "pünktlich", which OK would then store as 0.
            int i = Array.IndexOf(m_VorlaufMinuten, (int)(m_Erinnerungszeit.GetTotalSeconds() / 60));
            m_Picker.SelectedIndex = i < 0 ? 0 : i;
        }

        public override Task<CSuccessResult> CanCloseDialogWithOK()
        {
            m_bErinnerung = m_Switch.IsToggled;
            // With no selection, the picker is treated as index 0.
            int i = m_Picker.SelectedIndex < 0 ? 0 : m_Picker.SelectedIndex;
            m_Erinnerungszeit = new T_ZeitSpanne(0, m_VorlaufMinuten[i], 0);
            OnOK?.Invoke();
            return Task.FromResult(CSuccessResult.OK());
        }
    }

    /// <summary>
    /// Repetition on/off, its kind (XmlElementTermin.m_WiederholungArray) and date range; the
    /// caller sets the fields before showing it, OK checks the range, writes the choice back and
    /// raises OnOK.
    /// </summary>
    public class CDialog_Wiederholung : CDialogBaseCtrl
    {
        public bool m_bWiederholung;
        public T_Datum m_DatumStart = T_Datum.Now;
        public T_Datum m_DatumEnde = T_Datum.Now;
        public int m_ArtWiederholung = 4;
        public event Action OnOK;

        readonly Switch m_Switch = new Switch();
        readonly Picker m_Art = new Picker { ItemsSource = XmlElementTermin.m_WiederholungTextArray };
        readonly DatePicker m_Start = new DatePicker { Format = "dd.MM.yyyy" };
        readonly DatePicker m_Ende = new DatePicker { Format = "dd.MM.yyyy" };

        public CDialog_Wiederholung(PageBaseWithProgress _Parent) : base("Wiederholung", true)
        {
            Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { CCommon.CreateLabel("Wiederholung"), m_Switch } });
            Add(m_Art);
            Add(CCommon.CreateLabel("vom"));
            Add(m_Start);
            Add(CCommon.CreateLabel("bis"));
            Add(m_Ende);
        }

        /// <summary>
        /// An invalid date is shown as today.
        /// </summary>
        static DateTime ToDate(T_Datum d)
        {
            return d.IsValid() ? new DateTime(d.Jahr, d.Monat, d.Tag) : DateTime.Today;
        }

        public override void OnShow()
        {
            m_Switch.IsToggled = m_bWiederholung;
            // A repetition kind that is not found in m_WiederholungArray gives -1, which Math.Max
            // turns into the first entry.
            m_Art.SelectedIndex = Math.Max(0, Array.IndexOf(XmlElementTermin.m_WiederholungArray, m_ArtWiederholung));
            m_Start.Date = ToDate(m_DatumStart);
            m_Ende.Date = ToDate(m_DatumEnde);
        }

        public override Task<CSuccessResult> CanCloseDialogWithOK()
        {
            // The range is checked only while repetition is switched on. On failure nothing is
            // written back and OnOK is not raised, so the fields keep their earlier values.
            if (m_Switch.IsToggled && m_Start.Date > m_Ende.Date)
                return Task.FromResult(CSuccessResult.Fehler("Das Ende der Wiederholung liegt vor ihrem Beginn."));
            m_bWiederholung = m_Switch.IsToggled;
            // Math.Max maps "nothing selected" (-1) to the first kind.
            m_ArtWiederholung = XmlElementTermin.m_WiederholungArray[Math.Max(0, m_Art.SelectedIndex)];
            m_DatumStart = new T_Datum(m_Start.Date);
            m_DatumEnde = new T_Datum(m_Ende.Date);
            OnOK?.Invoke();
            return Task.FromResult(CSuccessResult.OK());
        }
    }
}
