using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Pages;
using PlattformSpecific;

namespace ObbeNex.DocView
{
    /// <summary>
    /// View of a technical document (CBaseDocument_TechData): its data as framed blocks
    /// (CView.GetFrameContentList). The menu ends with AddMenueEintraege_Ende, which by default offers
    /// sending the document by e-mail (where it supports it) and saving it; until then changes live only
    /// in the document's temporary save.
    /// </summary>
    public class CBaseView_TechData : CView
    {
        public CBaseView_TechData(CDocument _Doc) : base(_Doc)
        {
        }

        /// <summary>The blocks the view shows; by default the document's title and file.</summary>
        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            content.Add(new CFrameContent_SimpleText(this, m_Doc.GetProjektTitle(), m_Doc.m_Filename));
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            AddMenueEintraege_Ende();
        }

        protected virtual void AddMenueEintraege_Ende()
        {
            if (m_Doc.SupportEmailProjektData())
                AddMenuButton("Per EMail senden", OnPerEmailSenden);
            AddMenuButton("Speichern", OnSpeichern);
        }

        /// <summary>
        /// Saves the document and hands its file to the mail app; a job document then gets its ".mail"
        /// marker (after the save, which removes an older one), so its list shows it as sent.
        /// </summary>
        async void OnPerEmailSenden()
        {
            CSuccessResult Res = await m_Doc.OnSaveDocument();
            if (!CSuccessResult.Success(Res))
                await CSuccessResult.ShowFehlermeldung(Res, this);
            else if (!CPlattformSpecific.DateiUebergeben(T_DateiUebergabe.EMail, m_Doc.GetFile(m_Doc.m_Filename).FullName, out string Fehler))
                await DisplayAlert("Per EMail senden", Fehler, "OK");
            else
                (m_Doc as JobBasedPrgBase.CJobBasedDocBase)?.AddEmailMarkFile();
            UpdateShortcutMenu();
        }

        async void OnSpeichern()
        {
            CSuccessResult Res = await m_Doc.OnSaveDocument();
            if (!CSuccessResult.Success(Res))
                await CSuccessResult.ShowFehlermeldung(Res, this);
            UpdateShortcutMenu();
        }
    }
}
