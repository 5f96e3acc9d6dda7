/*
 * Lists the project files already stored locally for one document type. When the list is empty it
 * shows that nothing has been downloaded yet, and its subtitle is the template's project title
 * followed by "-Dateien".
 */
using System;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.DocView;
using ObbeNex.AcrIOReplacement;
using PelbeRen.Datenaktualisierung;

namespace PelbeRen.Pages
{
	class PageStammdatenDateiListe<T_DocClass> : PageProjektDateiListe<T_DocClass> where T_DocClass : CDocument, new()
    {
		protected override string GetTextEmptyList()
		{
			return "bisher noch keine Daten heruntergeladen";
		}

        public override String GetPageSubTitle()
        {
            return GetPageSubTitleWithDirectory(GetTemplate().GetProjektTitle() + "-Dateien");
        }
	}
}
