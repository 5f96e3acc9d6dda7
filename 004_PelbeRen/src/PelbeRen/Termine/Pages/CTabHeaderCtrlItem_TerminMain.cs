/*
 * Main edit tab of an appointment: date, start and end time, reminder, repetition, category and
 * status. The constructor registers one input row per value, each with a text getter, a click
 * handler and an optional visibility predicate. Each click handler opens a picker dialog on
 * m_Parent and writes the chosen value into the fields only in its OK/changed callback, then calls
 * OnChanged. InitFrom fills the fields from an XmlElementTermin and OnUpdateData writes them back.
 * CheckData validates the fields in between.
 */
using Xamarin.Forms;

using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using ObbeNex;
using ObbeNex.Pages;
using ObbeNex.Base;
using ObbeNex.Controls;

namespace PelbeRen.Termine.Pages
{
    class CTabHeaderCtrlItem_TerminMain : CTabHeaderCtrlItem_TerminDatumBase, ITabEditTerminItem
    {
        /// <summary>
        /// Working copies of the appointment's values, mutated in place with CopyFrom so the
        /// instances stay the same. They start at "now" until InitFrom overwrites them.
        /// </summary>
        public T_Datum m_Datum = T_Datum.Now;
        public T_Zeit m_StartZeit = T_Zeit.Now, m_EndeZeit = T_Zeit.Now;

        public bool m_bErinnerung;
        public T_ZeitSpanne m_Erinnerungszeit = new T_ZeitSpanne(0, 0, 0);

        public bool m_bWiederholung;
        public T_Datum m_DatumStart = T_Datum.Now, m_DatumEnde = T_Datum.Now;
        /// <summary>
        /// Default repetition kind; OnClickedWiederholung uses the same value when repetition is
        /// currently off.
        /// </summary>
        public int m_ArtWiederholung = 4;

        public int m_Kategorie = XmlElementTermin.TERMINTYP_NORMALER_TERMIN;
        public int m_Status = XmlElementTermin.STATUS_FEST;

        /// <summary>
        /// The order of the AddInput calls is the order of the rows. "Dauer" and "Ende" get a
        /// visibility predicate, and the other rows are always shown.
        /// </summary>
        public CTabHeaderCtrlItem_TerminMain(PageBaseWithProgress _Parent) : base(_Parent, "Zeitraum", null)
        {
            AddInput("Start", GetTextDatum, OnClickedDatum, null);
            AddInput("Uhrzeit", GetTextUhrzeit, OnClickedUhrzeit, null);
            AddInput("Dauer", GetTextDauer, OnClickedDauer, ShowOnlyIfKategorieTermin);
            AddInput("Ende", GetTextEnde, OnClickedEnde, ShowOnlyIfKategorieTermin);
            AddInput("Erinnerung", GetTextErinnerung, OnClickedErinnerung, null);
            AddInput("Wiederholung", GetTextWiederholung, OnClickedWiederholung, null);
            AddInput("Kategorie", GetTextKategorie, OnClickedKategorie, null);
            AddInput("Status", GetTextStatus, OnClickedStatus, null);
        }

        /// <summary>
        /// Besides deciding visibility, this sets the end time equal to the start time for every
        /// non-normal category. Such appointments therefore end up with a zero duration whenever
        /// visibility is evaluated.
        /// </summary>
        bool ShowOnlyIfKategorieTermin()
        {
            if (m_Kategorie == XmlElementTermin.TERMINTYP_NORMALER_TERMIN) { return true; }
            m_EndeZeit.CopyFrom(m_StartZeit);
            return false;
        }

        /// <summary>
        /// Returns null when valid, otherwise a short label of the first failing check. The
        /// repetition dates are checked only while repetition is on, so invalid repetition dates
        /// are ignored when it is off.
        /// </summary>
        public override string CheckData()
        {
            if (!m_Datum.IsValid())
            {
                return "Start";
            }
            if (m_StartZeit.Compare(m_EndeZeit) > 0)
            {
                return "Start>Ende";
            }
            if (m_bWiederholung)
            {
                if (!m_DatumStart.IsValid())
                {
                    return "Wiederholung Start";
                }
                if (!m_DatumEnde.IsValid())
                {
                    return "Wiederholung Ende";
                }
                if (m_DatumStart.Compare(m_DatumEnde) > 0)
                {
                    return "Wiederholung Start>Wiederholung Ende";
                }
            }
            return null;
        }

        string GetTextDatum()
        {
            return m_Datum.ToString();
        }

        string GetTextUhrzeit()
        {
            return m_StartZeit.ToString();
        }

        /// <summary>
        /// Duration is derived, not stored. For 09:15 to 10:45 this shows the result of Sub, 1:30
        /// in T_ZeitSpanne's own format.
        /// </summary>
        string GetTextDauer()
        {
            return m_EndeZeit.Sub(m_StartZeit).ToString();
        }

        string GetTextEnde()
        {
            return m_EndeZeit.ToString();
        }

        string GetTextErinnerung()
        {
            if (!m_bErinnerung)
            {
                return "aus";
            }
            else
            {
                // A reminder that is on with zero lead time reads "pünktlich" rather than "0
                // vorher".
                if (m_Erinnerungszeit.GetTotalSeconds() == 0)
                {
                    return "pünktlich";
                }
                else
                {
                    return m_Erinnerungszeit.ToString() + " vorher";
                }
            }
        }

        string GetTextWiederholung()
        {
            if (!m_bWiederholung)
            {
                return "aus";
            }
            else
            {
                return XmlElementTermin.GetWiederholungAsString(m_ArtWiederholung);
            }
        }

        string GetTextKategorie()
        {
            return XmlElementTermin.GetKategorieAsString(m_Kategorie);
        }

        string GetTextStatus()
        {
            return XmlElementTermin.GetStatusAsString(m_Status);
        }

        void OnClickedDatum()
        {
            // The date picker also calls m_Parent.ShowData after copying the date. The time
            // pickers below only call OnChanged.
            CDialogDatePicker Picker = new CDialogDatePicker(m_Parent, m_Datum, "Datum wählen");
            Picker.OnChangedDate += (_object, _v) =>
            {
                m_Datum.CopyFrom(_v);
                m_Parent.ShowData();
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }

        /// <summary>
        /// Sets the end to start plus duration. If the result compares earlier than the start, the
        /// end is clamped to 23:59:59 so it never lies before the start. For example, start 22:00
        /// with 3 hours: if Add yields 01:00, then 22:00 &gt; 01:00 and the end becomes 23:59:59.
        /// </summary>
        void SetDauer(T_ZeitSpanne Dauer)
        {
            m_EndeZeit.CopyFrom(m_StartZeit);
            m_EndeZeit.Add(Dauer);

            if (m_StartZeit.Compare(m_EndeZeit) > 0)
            {
                m_EndeZeit.Stunde = 23;
                m_EndeZeit.Minute = 59;
                m_EndeZeit.Sekunde = 59;
            }
        }

        void OnClickedUhrzeit()
        {
            CDialogTimePicker Picker = new CDialogTimePicker(m_Parent, m_StartZeit, "Uhrzeit wählen");
            Picker.OnSelEndOKTime += (_object, _v) =>
            {
                // The old duration must be taken before the start is overwritten. Moving the start
                // then keeps the length: 10:00–11:30 moved to 14:00 becomes 14:00–15:30, subject
                // to the clamp in SetDauer.
                T_ZeitSpanne OldDauer = m_EndeZeit.Sub(m_StartZeit);
                m_StartZeit.CopyFrom(_v);
                SetDauer(OldDauer);
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }

        void OnClickedDauer()
        {
            // The picker opens with the current end minus start. The chosen duration is turned
            // back into an end time by SetDauer.
            T_ZeitSpanne Daver = m_EndeZeit.Sub(m_StartZeit);
            CDialogTimespanPicker Picker = new CDialogTimespanPicker(m_Parent, Daver, "Dauer wählen");
            Picker.OnSelEndOKTime += (_object, _v) =>
            {
                SetDauer(_v);
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }

        void OnClickedEnde()
        {
            CDialogTimePicker Picker = new CDialogTimePicker(m_Parent, m_EndeZeit, "Endezeit wählen");
            Picker.OnSelEndOKTime += (_object, _v) =>
            {
                m_EndeZeit.CopyFrom(_v);
                // An end chosen before the start pulls the start down to it, giving a zero
                // duration, so CheckData's Start>Ende condition cannot arise from this dialog.
                if (m_StartZeit.Compare(m_EndeZeit) > 0)
                {
                    m_StartZeit.CopyFrom(m_EndeZeit);
                }
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }

        void OnClickedErinnerung()
        {
            CDialog_Erinnerung Picker = new CDialog_Erinnerung(m_Parent);
            // The dialog gets copies of the values, so cancelling leaves this tab's fields
            // untouched. They are copied back only in OnOK.
            Picker.m_Erinnerungszeit.CopyFrom(m_Erinnerungszeit);
            Picker.m_bErinnerung = m_bErinnerung;
            Picker.OnOK += () =>
            {
                m_Erinnerungszeit.CopyFrom(Picker.m_Erinnerungszeit);
                m_bErinnerung = Picker.m_bErinnerung;
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }

        void OnClickedWiederholung()
        {
            CDialog_Wiederholung Picker = new CDialog_Wiederholung(m_Parent);

            Picker.m_bWiederholung = m_bWiederholung;
            // With repetition off, the dialog is preset to a range covering only the appointment
            // date and the default kind. The stored repetition values are not shown then.
            if (m_bWiederholung)
            {
                Picker.m_DatumStart.CopyFrom(m_DatumStart);
                Picker.m_DatumEnde.CopyFrom(m_DatumEnde);
                Picker.m_ArtWiederholung = m_ArtWiederholung;
            }
            else
            {
                Picker.m_DatumStart.CopyFrom(m_Datum);
                Picker.m_DatumEnde.CopyFrom(m_Datum);
                Picker.m_ArtWiederholung = 4;
            }
            Picker.OnOK += () =>
            {
                m_bWiederholung = Picker.m_bWiederholung;
                m_DatumStart.CopyFrom(Picker.m_DatumStart);
                m_DatumEnde.CopyFrom(Picker.m_DatumEnde);
                m_ArtWiederholung = Picker.m_ArtWiederholung;
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }

        void OnClickedKategorie()
        {
            // The final predicate returns false for TERMINTYP_FREIHALTEN and true for every other
            // category.
            OnClickedHelper_StringPicker("Kategorie", XmlElementTermin.m_KategorieTextArray, XmlElementTermin.m_KategorieArray, m_Kategorie
                , v => { m_Kategorie = v; }
                , v => { return v != XmlElementTermin.TERMINTYP_FREIHALTEN; } );
        }

        void OnClickedStatus()
        {
            OnClickedHelper_StringPicker("Status", XmlElementTermin.m_StatusTextArray, XmlElementTermin.m_StatusArray, m_Status
                , v => { m_Status = v; }
                , null);
        }

        /// <summary>
        /// The end time is read directly from m_XmlEnde, while date and start come from accessor
        /// methods. base.InitFrom runs last, after all fields are set.
        /// </summary>
        public override void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            m_Datum.CopyFrom(InitalItem.GetDatum());
            m_StartZeit.CopyFrom(InitalItem.GetStartzeit());
            m_EndeZeit.CopyFrom(InitalItem.m_XmlEnde.Value);

            m_bErinnerung = InitalItem.m_XmlErinnerung.Value;
            m_Erinnerungszeit.CopyFrom(InitalItem.m_XmlErinnerungszeit.Value);
            
            m_bWiederholung = InitalItem.m_XmlTerminWiederholen.Value;
            m_DatumStart.CopyFrom(InitalItem.m_XmlDatumStart.Value);
            m_DatumEnde.CopyFrom(InitalItem.m_XmlDatumEnde.Value);
            m_ArtWiederholung = InitalItem.m_ArtWiederholung.Value;

            m_Kategorie = InitalItem.m_XmlKategorie.Value;
            m_Status = InitalItem.m_XmlStatus.Value;

            base.InitFrom(_Parent, InitalItem);
        }

        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            // Date and start time are combined into one timestamp here. The end, reminder and
            // repetition values are copied into the existing XML values.
            Item.m_XmlZeitstempel.Value = CZeitstempelHelper.GetFromDateTime(m_Datum, m_StartZeit);
            Item.m_XmlEnde.Value.CopyFrom(m_EndeZeit);

            Item.m_XmlErinnerung.Value = m_bErinnerung;
            Item.m_XmlErinnerungszeit.Value.CopyFrom(m_Erinnerungszeit);

            Item.m_XmlTerminWiederholen.Value = m_bWiederholung;
            Item.m_XmlDatumStart.Value.CopyFrom(m_DatumStart);
            Item.m_XmlDatumEnde.Value.CopyFrom(m_DatumEnde);
            Item.m_ArtWiederholung.Value = m_ArtWiederholung;

            Item.m_XmlKategorie.Value = m_Kategorie;
            Item.m_XmlStatus.Value = m_Status;
            // No validation here; CheckData is the place that rejects inconsistent values.
            return CSuccessResult.OK();
        }
    }
}
