/*
 * Access right for job-based programs, stored under a file name (default "Permission"); by default
 * it lists one text frame saying no further rights are needed.
 */
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;
using WebServerBase.Zugriffsrechte;

namespace JobBasedPrgBase.Base
{
    public class CZugangsrechtJobBasedPrg : CZugangsrechtCommonBase
    {
        protected CZugangsrechtJobBasedPrg(string FileName = "Permission")
            : base(FileName)
        {
        }

        public virtual void GetFrameContentList(PageBaseWithProgress Parent, List<CFrameContent> content)
        {
            content.Add(new CFrameContent_SimpleText(Parent, "keine weiteren benötigten Rechte", ""));
        }
    }
}
