using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Pages;

namespace ObbeNex.DocView
{
    /// <summary>
    /// View of a technical document (CBaseDocument_TechData): its data as framed blocks
    /// (CView.GetFrameContentList). The menu ends with AddMenueEintraege_Ende, which by default offers
    /// saving the document; until then changes live only in the document's temporary save.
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
            AddMenuButton("Speichern", OnSpeichern);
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
