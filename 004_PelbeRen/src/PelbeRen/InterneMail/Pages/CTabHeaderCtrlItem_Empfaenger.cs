/*
 * Tab for choosing the recipient, built on CTabHeaderCtrlItem_MitAngBase with the heading
 * "Empfänger"; it only supplies the message shown when nothing has been chosen.
 */
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;

using PelbeRen.Kunden.XMLElement;
using PelbeRen.ZeitmgmtBase.Pages;

namespace PelbeRen.InterneMail.Pages
{
    public class CTabHeaderCtrlItem_Empfaenger : CTabHeaderCtrlItem_MitAngBase
    {
        public CTabHeaderCtrlItem_Empfaenger(PageBaseWithProgress _Parent) : base(_Parent, "Empfänger")
        {
        }

        public override string GetEmptyDataFehlertext()
        {
            return "Bitte wählen Sie den Empfänger aus.";
        }
    }
}
