/*
 * Program-information tab titled "Datenstand" that lists the data-status frames first and then the
 * appointment-reminder trace frames, each built by its shared Current object.
 */
using SysaLin;
using PelbeRen.DocView;
using PelbeRen.Termine;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;

namespace PelbeRen.Pages
{
    internal class PageProgrammInformationTab_ShowDatenstand : PageProgrammInformationTab
    {
        public PageProgrammInformationTab_ShowDatenstand(PageBaseWithProgress _Parent) : base(_Parent, "Datenstand")
        {
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            CInfoUeberDatenstand.Current.GetFrameContentList(m_ParentContentPage, content);
            CTerminErinnerungTrace.Current.GetFrameContentList(m_ParentContentPage, content);
        }
    }
}
