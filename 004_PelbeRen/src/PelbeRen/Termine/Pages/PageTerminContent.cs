/*
 * Detail page for one appointment that adds actions according to the user's appointment access
 * rights. Change rights add an edit shortcut and, when IstFreihalten is false, menu entries for
 * changing the status and moving the appointment. Delete rights add a delete shortcut. Edit,
 * status change and move each open a new page and then remove this page from navigation. Delete
 * first shows a dialog, while the actual deletion runs in the public OnDeleteNow.
 */
using System;
using PelbeRen.Dokument.Pages;
using PelbeRen.Dokument.XMLElement;
using PelbeRen.Kunden.Pages;
using WebServerBase.Zugriffsrechte;
using PelbeRen.Kunden.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using WebServerBase.WebServerDataXml;
using Xamarin.Forms;
using static ObbeNex.Pages.PageBaseWithProgress;

namespace PelbeRen.Termine.Pages
{
    public class PageTerminContent : PageTerminContentBase
    {
        CTerminView m_TerminView;
        CTerminDoc m_TerminDoc;

        public PageTerminContent(CTerminView _TerminView, CTerminDoc _TerminDoc, XmlElementTermin _Content):base(_TerminView, _Content)
        {
            m_ToolbarOben.m_bHasMenuOption = true;
            m_TerminView = _TerminView;
            m_TerminDoc = _TerminDoc;
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();

            if (CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeAendernZugang)
            {
                AddShortcutImageButton("ic_edit.png", OnEdit);
            }
            if (CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeLoeschenZugang)
            {
                AddShortcutImageButton("trash.png", OnDelete);
            }
        }

        protected override void AddMenueEintraege()
        {
            if (!m_Content.IstFreihalten())
            {
                if (CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeAendernZugang)
                {
                    AddMenuButton("Status ändern", OnStatusAendern, false);
                    AddMenuButton("Verschieben", OnVerschieben, false);
                }
            }
        }

        /// <summary>
        /// This page is removed only after StartNewPage has completed. Going back from the new page
        /// then skips this now outdated detail page. The same pattern is used for the status change
        /// and the move.
        /// </summary>
        private async void OnEdit()
        {
            await StartNewPage(new CTerminView_Edit(m_TerminDoc, m_Content));
            // Diese Seite kann nun entfernt werden.
            Navigation.RemovePage(this);
        }

        async void OnStatusAendern()
        {
            await StartNewPage(new CTerminView_ChangeStatus(m_TerminDoc, m_Content));
            // Diese Seite kann nun entfernt werden.
            Navigation.RemovePage(this);
        }

        async void OnVerschieben()
        {
            await StartNewPage(new CTerminView_TerminVerschieben(m_TerminDoc, m_Content));
            // Diese Seite kann nun entfernt werden.
            Navigation.RemovePage(this);
        }

        void OnDelete()
        {
            ShowDialog(new CDialogCtrl_TerminLoeschen(this, m_Content));
        }

        public async void OnDeleteNow(XmlElementTermin Content)
        {
            // The deletion goes through the document's OnNewItemMain with null and false. On
            // success the page closes; otherwise the error is shown on m_TerminView.
            CSuccessResult Success = await m_TerminDoc.OnNewItemMain(Content, null, false);

            if (CSuccessResult.Success(Success))
            {
                await CloseNow();
            }
            else
            {
                await CSuccessResult.ShowFehlermeldung(Success, m_TerminView);
            }
        }
    }
}
