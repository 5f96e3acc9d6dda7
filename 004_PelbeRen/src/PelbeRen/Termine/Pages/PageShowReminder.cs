/*
 * Page that shows the current reminder information of one CTerminErinnerungTrace in a single
 * label. The label first shows a loading message. LadeDaten_CanBlock then fills a new formatted
 * string from the trace, and AfterLoadData_UITask puts that string on the label.
 */
using System;

using WebServerBase.Zugriffsrechte;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;
using static Xamarin.Forms.Device;
using static System.Environment;
using static System.IO.Path;

namespace PelbeRen.Termine.Pages
{
    public class PageShowReminder : CBaseView
    {
        CTerminErinnerungTrace m_TerminErinnerungTrace;
        FormattedString m_FormattedString;
        Label m_Label;

        public PageShowReminder(CTerminErinnerungTrace _TerminErinnerungTrace) : base()
        {
            m_ToolbarOben.m_bHasMenuOption = true;

            m_TerminErinnerungTrace = _TerminErinnerungTrace;

            m_Label = CCommon.CreateTextLabel("");
            m_FormattedString = new FormattedString();

            m_FormattedString.Spans.Add(new Span { Text = "Informationen werden geladen." });

            m_Label.FormattedText = m_FormattedString;
        }

        protected override void LadeDaten_CanBlock()
        {
            // The text is built in a local object and only then stored in the field. The field
            // therefore never holds a half-filled string, and the label keeps the loading text
            // until AfterLoadData_UITask runs.
            FormattedString _m_FormattedString = new FormattedString();

            m_TerminErinnerungTrace.GetCurrentReminderInformation(_m_FormattedString);

            m_FormattedString = _m_FormattedString;
        }

        protected override void AfterLoadData_UITask()
        {
            m_Label.FormattedText = m_FormattedString;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            Parent.Children.Add(m_Label);
        }
    }
}
