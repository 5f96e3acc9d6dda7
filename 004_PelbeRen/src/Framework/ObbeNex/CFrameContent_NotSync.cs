using System.Windows.Input;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>The kind of a "not yet synchronised" tab, taken from its hint text.</summary>
    public enum T_NotSyncTabType
    {
        NotSyncNormal,
        NotSyncFehler,
        NotSyncWarung,
        Other
    }

    /// <summary>
    /// One not-yet-synchronised entry: its text and a row with the actions the entry offers.
    /// On a warning tab the delete action is offered as "Ignorieren", since the entry has reached
    /// the server already.
    /// </summary>
    public class CFrameContent_NotSync : CFrameContent
    {
        readonly string m_Text;
        readonly CNotSyncInfoBase m_Info;
        readonly T_NotSyncTabType m_TabType;

        public CFrameContent_NotSync(PageBaseWithProgress _Parent, string _FrameTitle, string _Text, CNotSyncInfoBase _Info, T_NotSyncTabType _TabType) : base(_Parent, _FrameTitle)
        {
            m_Text = _Text;
            m_Info = _Info;
            m_TabType = _TabType;
        }

        static void AddAction(StackLayout Row, string Text, ICommand Cmd)
        {
            if (Cmd == null)
                return;
            LabelButton Btn = CCommon.CreateTextLabelButton(Text);
            Btn.TextColor = CColors.m_MFBlau;
            Btn.Command = Cmd;
            Row.Children.Add(Btn);
        }

        protected override View CreateContent()
        {
            var Row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 20 };
            AddAction(Row, "Anzeigen", m_Info.GetAnzeigenNewItem());
            AddAction(Row, "Vorher", m_Info.GetAnzeigenOldItem());
            AddAction(Row, m_TabType == T_NotSyncTabType.NotSyncWarung ? "Ignorieren" : "Löschen", m_Info.GetLoeschenAction());
            var Stk = new StackLayout { Children = { CCommon.CreateTextLabel(m_Text ?? "") } };
            if (Row.Children.Count > 0)
                Stk.Children.Add(Row);
            return Stk;
        }
    }
}
