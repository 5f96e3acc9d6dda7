using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.Pages;
using PelbeRen.Termine.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Termine.Base
{
    /// <summary>
    /// Start data handed to the planner from outside (a home screen widget): the planner calls
    /// BehandleTerminStart once its list is being built.
    /// </summary>
    public interface ITerminWidgetStartApplicationWithData
    {
        void BehandleTerminStart(CTerminView View);
    }

    /// <summary>
    /// A row of the planner list, shown as formatted text; tapping it runs Execute.
    /// </summary>
    public abstract class CTerminListEntryBase : IMatchSuchbegriff
    {
        protected abstract FormattedString GetFormattedText();

        public FormattedString m_FormattedText
        {
            get { return GetFormattedText(); }
        }

        public virtual void Execute(CTerminView View)
        {
        }

        public bool Match(string Suchbegriff)
        {
            return CCommon.Contains(m_FormattedText.ToString(), Suchbegriff);
        }
    }

    /// <summary>A day heading, a holiday or a note row.</summary>
    public class CTerminTextListEntry : CTerminListEntryBase
    {
        readonly string m_Text;
        readonly bool m_bFett;

        public CTerminTextListEntry(string _Text, bool _bFett)
        {
            m_Text = _Text;
            m_bFett = _bFett;
        }

        protected override FormattedString GetFormattedText()
        {
            FormattedString s = new FormattedString();
            s.Spans.Add(new Span { Text = m_Text, FontAttributes = m_bFett ? FontAttributes.Bold : FontAttributes.None });
            return s;
        }
    }

    /// <summary>One appointment on one day; tapping opens its details.</summary>
    public class CTerminListEntry : CTerminListEntryBase
    {
        public XmlElementTermin m_Data;
        public T_Datum m_Datum;

        public CTerminListEntry(XmlElementTermin _Data, T_Datum _Datum)
        {
            m_Data = _Data;
            m_Datum = new T_Datum(_Datum);
        }

        protected override FormattedString GetFormattedText()
        {
            FormattedString s = new FormattedString();
            s.Spans.Add(new Span { Text = m_Data.GetZeilenInfo(200, true) });
            if (m_Data.m_XmlStatus.Value != XmlElementTermin.STATUS_FEST)
                s.Spans.Add(new Span { Text = " [" + XmlElementTermin.GetStatusAsString(m_Data.m_XmlStatus.Value) + "]", FontAttributes = FontAttributes.Italic });
            return s;
        }

        public override async void Execute(CTerminView View)
        {
            await View.StartNewPage(new PageTerminContent(View, View.m_TerminDoc, m_Data), true);
        }
    }

    /// <summary>The rows of the planner list.</summary>
    public class CTerminListe : List<CTerminListEntryBase>
    {
    }
}
