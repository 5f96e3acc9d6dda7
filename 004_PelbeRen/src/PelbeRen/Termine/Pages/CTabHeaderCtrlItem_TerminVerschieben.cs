/*
 * Edit tab for moving an appointment. It shows a date picker above a time picker in a two-row
 * grid, both starting from the appointment's old date and start time. The pickers' change events
 * copy each new value into the tab's own fields. HasData checks both fields, and OnUpdateData
 * writes the new start into the item and recomputes the end from the original duration. InitFrom
 * does nothing because the constructor already reads everything it needs.
 */
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.Termine.Pages
{
    class CTabHeaderCtrlItem_TerminVerschieben : CTabHeaderCtrlItem, ITabEditTerminItem
    {
        protected PageBaseWithProgress m_Parent;
        protected CDialogDatePicker m_DatePicker;
        protected CDialogTimePicker m_TimePicker;

        T_Datum m_Datum;
        T_Zeit m_Zeit;
        T_ZeitSpanne m_OriginalDauer;

        public CTabHeaderCtrlItem_TerminVerschieben(PageBaseWithProgress _Parent, XmlElementTermin OldContent):base("Termin", null)
        {
            m_Parent = _Parent;
            // The duration is captured once, before any change, so a move keeps the appointment's
            // original length.
            m_OriginalDauer = OldContent.GetDauer();
            m_Datum = OldContent.GetDatum();
            m_DatePicker = new CDialogDatePicker(_Parent, m_Datum, "Datum wählen");
            // The picked value is copied into the existing m_Datum with CopyFrom instead of
            // replacing the field's reference. m_Zeit is updated the same way below.
            m_DatePicker.OnChangedDate += (object o, T_Datum d) => { m_Datum.CopyFrom(d); };

            m_Zeit = OldContent.GetStartzeit();
            m_TimePicker = new CDialogTimePicker(_Parent, m_Zeit, "Zeit wählen");
            m_TimePicker.OnChangedTime += (object o, T_Zeit t) => { m_Zeit.CopyFrom(t); };

            Grid Content = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                RowDefinitions =
                {
	                new RowDefinition { Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star)},
                }
            };

            Content.Children.Add(m_DatePicker.GetMainContent(), 0, 0);
            Content.Children.Add(m_TimePicker.GetMainContent(), 0, 1);
            m_Content = Content;
        }

        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        public bool HasData(out string Fehlermeldung)
        {
            // The date is checked before the time, and Fehlermeldung names only the first field
            // that is invalid.
            if ( !m_Datum.IsValid() )
            {
                Fehlermeldung = "Datum";
                return false;
            }
            if ( !m_Zeit.IsValid() )
            {
                Fehlermeldung = "Zeit";
                return false;
            }

            Fehlermeldung = "";
            return true;
        }

        public void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
        }

        public bool NeedData()
        {
            return true;
        }

        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            // The start time stamp must be set before the end is recomputed, because the end is
            // built from Item.GetStartzeit().
            Item.m_XmlZeitstempel.Value = CZeitstempelHelper.GetFromDateTime(m_Datum, m_Zeit);

            // Ende neu berechnen
            Item.m_XmlEnde.Value.CopyFrom(Item.GetStartzeit());
            Item.m_XmlEnde.Value.Add(m_OriginalDauer);

            // Etwas getrickst wird hier gemacht, da wir Fehlermeldungen vermeiden wollen
            // wenn man ein Termin auf den letzten Tag kurz vor Mitternachtsüberlauf
            // setzt.
            // Dann wird die Uhrzeit auf 23:59:59 gesetzt. Was zur Folge hat,
            // daß der Termin nur bis vor Mitternacht geht.
            // Sollte man den Termin auf den folgenden Tag verschieben, wird
            // die Dauer wieder auf die alte Dauer gesetzt.
            if ( Item.m_XmlEnde.Value.Compare(Item.GetStartzeit()) < 0 )
            {
                Item.m_XmlEnde.Value.Stunde = 23;
                Item.m_XmlEnde.Value.Minute = 59;
                Item.m_XmlEnde.Value.Sekunde = 59;
            }

            return CSuccessResult.OK();
        }
    }
}
