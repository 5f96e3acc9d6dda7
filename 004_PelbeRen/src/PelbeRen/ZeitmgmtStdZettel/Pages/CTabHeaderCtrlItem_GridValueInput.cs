/*
 * Provides a tab of labelled values, where tapping a row starts that value's input. Each AddInput
 * creates a CValueInputHelper and a two-column grid row. Rows and separator lines are kept in
 * m_Zeilen in the order they were added, and they go into a scroll view the first time the tab is
 * entered. The value texts come from delegates and are read again by Update, so OnChanged must be
 * called after an edit to refresh them. HasData hands the result of CheckData to the dialog.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
    /// <summary>
    /// The first returns the text to show for a value; the second decides whether the row is
    /// visible.
    /// </summary>
    public delegate string T_GridValueInput_GetTextFct();
    public delegate bool T_GridValueInput_ShowInputFct();

    /// <summary>One row of a value-input grid: title and current value; a tap starts the input.</summary>
    public class CValueInputHelper
    {
        public Label m_LblTitle, m_LblValue;
        readonly T_GridValueInput_GetTextFct m_GetTextFct;
        readonly T_GridValueInput_ShowInputFct m_ShowInputFct;

        public CValueInputHelper(string _Title, T_GridValueInput_GetTextFct _GetTextFct, T_StartAction _OnClicked, T_GridValueInput_ShowInputFct _ShowInputFct)
        {
            m_GetTextFct = _GetTextFct;
            m_ShowInputFct = _ShowInputFct;
            m_LblTitle = CCommon.CreateTextLabel(_Title);
            m_LblValue = CCommon.CreateTextLabel("");
            m_LblValue.FontAttributes = FontAttributes.Bold;
            // The title and the value both start the same input, so a tap anywhere on the row
            // works.
            CCommon.AddTapGesture(m_LblTitle, () => _OnClicked());
            CCommon.AddTapGesture(m_LblValue, () => _OnClicked());
            // Shows the first value and visibility when the row is built.
            Update();
        }

        public void Update()
        {
            m_LblValue.Text = m_GetTextFct();
            // A null show delegate means the row is always visible; the title and the value are
            // hidden or shown together.
            bool bShow = m_ShowInputFct == null || m_ShowInputFct();
            m_LblTitle.IsVisible = m_LblValue.IsVisible = bShow;
        }
    }

    /// <summary>
    /// A tab of labelled values in two columns; each value is edited by tapping it. CheckData
    /// returns the first invalid value's name (null: all valid); the tab counts as filled then.
    /// </summary>
    public class CTabHeaderCtrlItem_GridValueInput : CTabHeaderCtrlItem, ITabbedDialogBase
    {
        protected PageBaseWithProgress m_Parent;
        readonly List<CValueInputHelper> m_Inputs = new List<CValueInputHelper>();
        readonly List<View> m_Zeilen = new List<View>();

        public CTabHeaderCtrlItem_GridValueInput(PageBaseWithProgress _Parent, string _Title) : base(_Title, null)
        {
            m_Parent = _Parent;
        }

        public CValueInputHelper AddInput(string _TitleLabel, T_GridValueInput_GetTextFct GetTextFct, T_StartAction OnClickedFct, T_GridValueInput_ShowInputFct _ShowInputFct = null)
        {
            var Input = new CValueInputHelper(_TitleLabel, GetTextFct, OnClickedFct, _ShowInputFct);
            m_Inputs.Add(Input);
            // Two equal star columns give the title and the value half the width each.
            var Grid = new Grid { ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } } };
            Grid.Children.Add(Input.m_LblTitle, 0, 0);
            Grid.Children.Add(Input.m_LblValue, 1, 0);
            m_Zeilen.Add(Grid);
            return Input;
        }

        /// <summary>A separator line before the next input.</summary>
        public void AddTrennungslinie(bool bOben, bool bUnten)
        {
            // A one-unit line; bOben adds a 6 margin above and bUnten a 6 margin below, e.g.
            // (true, false) gives 6 above and 0 below.
            m_Zeilen.Add(new BoxView { Color = CColors.m_MenuBk, HeightRequest = 1, Margin = new Thickness(0, bOben ? 6 : 0, 0, bUnten ? 6 : 0) });
        }

        /// <summary>
        /// The base reports no invalid value, so a plain grid tab always counts as filled.
        /// </summary>
        public virtual string CheckData() { return null; }

        /// <summary>Shows the current values again.</summary>
        public void OnChanged()
        {
            foreach (var Input in m_Inputs)
                Input.Update();
        }

        /// <summary>
        /// Adds the rows in insertion order; a subclass can override this to add further content.
        /// </summary>
        public virtual void AddTabContent(StackLayout m_Main)
        {
            foreach (var Zeile in m_Zeilen)
                m_Main.Children.Add(Zeile);
        }

        /// <summary>
        /// The layout is built here from the rows present at that time; rows added later are not
        /// part of it.
        /// </summary>
        public override void OnFirstEnterPage()
        {
            base.OnFirstEnterPage();
            var Main = new StackLayout { Padding = 4 };
            AddTabContent(Main);
            m_Content = new ScrollView { Content = Main };
        }

        public CTabHeaderCtrlItem GetTab() { return this; }
        /// <summary>
        /// The tab always counts as required.
        /// </summary>
        public bool NeedData() { return true; }

        public bool HasData(out string Fehlermeldung)
        {
            // The name of the first invalid value becomes the error text; null means the data is
            // complete.
            Fehlermeldung = CheckData();
            return Fehlermeldung == null;
        }
    }
}
