/*
 * Supplies the photo-documentation data update to the direct-update mechanism. When the base class
 * asks for its updates, one CDatenaktualisierung_FotoDoku is built for the given wizard step and
 * appended to the list.
 */
using System.Collections.Generic;


using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.XMLHelper;
using Xamarin.Forms;
using SkiaSharp;
using WebServerBase.Assistenten;
using SysaLin;

namespace PelbeRen.FotoDoku.Datenaktualisierung
{
    public class CAktualisierungDirect_FotoDoku : CAktualisierungDirect
    {
        public CAktualisierungDirect_FotoDoku()
        {

        }

        /// <summary>
        /// Builds the update for the step and appends it to Liste, which must not be null. The
        /// instance it returns is the same object now held by the list.
        /// </summary>
        static public CDatenaktualisierung_FotoDoku AddTo(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<WebServerBase.Datenaktualisierung.CDatenaktualisierungBase> Liste)
        {
            var A = new CDatenaktualisierung_FotoDoku(AssistentSchritt);

            Liste.Add(A);

            return A;
        }

        protected override void AddAktualisierungen(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<WebServerBase.Datenaktualisierung.CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
