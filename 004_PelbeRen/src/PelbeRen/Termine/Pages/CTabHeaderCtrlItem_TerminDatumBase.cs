/*
 * Builds appointment input tabs as rows of a caption and a button. AddInput creates each row and
 * keeps its text and visibility callbacks, and OnChanged re-reads all of them on show, after
 * InitFrom and after each picker choice. OnClickedHelper_StringPicker turns parallel text and
 * value arrays into a picker and stores the choice through a setter.
 * CTabHeaderCtrlItem_TerminStatus uses this for one status row: InitFrom loads the status and
 * OnUpdateData writes it back.
 */
using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Termine.Pages
{
    /// <summary>
    /// A tab of input rows: each row shows a caption and a button with the current value; the
    /// button opens the row's dialog. OnChanged shows the new values (and hides rows whose
    /// visibility callback says so). CheckData names the first invalid input.
    /// </summary>
    public class CTabHeaderCtrlItem_TerminDatumBase : CTabHeaderCtrlItem
    {
        protected PageBaseWithProgress m_Parent;
        readonly StackLayout m_Rows = new StackLayout();
        /// <summary>
        /// Entries are kept in the order the rows were added, so they match m_Rows; a null
        /// IsVisible counts as always visible.
        /// </summary>
        readonly List<(View Row, Button Btn, Func<string> GetText, Func<bool> IsVisible)> m_Inputs = new List<(View, Button, Func<string>, Func<bool>)>();

        public CTabHeaderCtrlItem_TerminDatumBase(PageBaseWithProgress _Parent, string _Name, string _IconID) : base(_Name, _IconID)
        {
            m_Parent = _Parent;
            m_Content = new ScrollView { Content = m_Rows };
        }

        protected void AddInput(string Caption, Func<string> GetText, Action OnClicked, Func<bool> IsVisible)
        {
            // The button text is read once here; later value changes reach the button only through
            // OnChanged.
            Button Btn = CCommon.CreateButton(GetText(), OnClicked);
            // Two equal star columns: caption in column 0, button in column 1.
            Grid Row = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };
            Row.Children.Add(CCommon.CreateLabel(Caption), 0, 0);
            Row.Children.Add(Btn, 1, 0);
            m_Rows.Children.Add(Row);
            m_Inputs.Add((Row, Btn, GetText, IsVisible));
        }

        /// <summary>Shows the current values.</summary>
        protected void OnChanged()
        {
            foreach (var Input in m_Inputs)
            {
                Input.Row.IsVisible = Input.IsVisible == null || Input.IsVisible();
                Input.Btn.Text = Input.GetText();
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            OnChanged();
        }

        /// <summary>Null when all input is valid, else the name of the invalid input.</summary>
        public virtual string CheckData()
        {
            return null;
        }

        public virtual void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            // Subclasses set their fields first and then call this, so the buttons show the loaded
            // values.
            OnChanged();
        }

        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        public bool NeedData()
        {
            return true;
        }

        public bool HasData(out string Fehlermeldung)
        {
            string Fehler = CheckData();
            // CheckData returning "Ende" gives "Ungültige Eingabe: Ende" and false; null gives an
            // empty message and true.
            Fehlermeldung = Fehler == null ? "" : "Ungültige Eingabe: " + Fehler;
            return Fehler == null;
        }

        /// <summary>
        /// Offers the texts of the values that pass Filter (all without one) and hands the chosen
        /// value to Set.
        /// </summary>
        protected void OnClickedHelper_StringPicker(string Title, string[] Texte, int[] Werte, int Aktuell, Action<int> Set, Func<int, bool> Filter)
        {
            List<string> Liste = new List<string>();
            List<int> WerteListe = new List<int>();
            for (int i = 0; i < Werte.Length; i++)
            {
                // Texte and Werte are read with the same index, so Texte needs at least as many
                // entries as Werte.
                if (Filter != null && !Filter(Werte[i]))
                    continue;
                Liste.Add(Texte[i]);
                WerteListe.Add(Werte[i]);
            }
            // The preselection is an index into the filtered list; IndexOf gives -1 when Aktuell
            // was filtered out or is absent.
            CDialogStringPicker Picker = new CDialogStringPicker(Liste, Title, WerteListe.IndexOf(Aktuell));
            Picker.OnSelItem += (o, Index) =>
            {
                // With Werte {0,1,2} and a filter dropping 1, WerteListe is {0,2}, so index 1 sets
                // 2; an out-of-range index sets nothing, but the rows are still refreshed.
                if (Index >= 0 && Index < WerteListe.Count)
                    Set(WerteListe[Index]);
                OnChanged();
            };
            m_Parent.ShowDialog(Picker);
        }
    }

    /// <summary>The single tab of the status change.</summary>
    class CTabHeaderCtrlItem_TerminStatus : CTabHeaderCtrlItem_TerminDatumBase, ITabEditTerminItem
    {
        /// <summary>
        /// Stays STATUS_FEST until InitFrom copies the appointment's status.
        /// </summary>
        int m_Status = XmlElementTermin.STATUS_FEST;

        public CTabHeaderCtrlItem_TerminStatus(PageBaseWithProgress _Parent) : base(_Parent, "Status", null)
        {
            AddInput("Status", () => XmlElementTermin.GetStatusAsString(m_Status), OnClickedStatus, null);
        }

        void OnClickedStatus()
        {
            OnClickedHelper_StringPicker("Status", XmlElementTermin.m_StatusTextArray, XmlElementTermin.m_StatusArray, m_Status, v => { m_Status = v; }, null);
        }

        public override void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            // Set before base.InitFrom so its OnChanged shows the loaded status.
            m_Status = InitalItem.m_XmlStatus.Value;
            base.InitFrom(_Parent, InitalItem);
        }

        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            // Only the status is written; CTerminView_ChangeStatus has already copied every other
            // field from the old appointment.
            Item.m_XmlStatus.Value = m_Status;
            return CSuccessResult.OK();
        }
    }
}
