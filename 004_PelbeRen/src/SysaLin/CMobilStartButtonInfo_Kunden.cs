/*
 * Start button titled "Kunden" for the customer document. The factory is set to CreateKundenDoc
 * after base construction, and because it is virtual, a subclass override takes effect.
 */
using ObbeNex.Pages;

namespace SysaLin
{
	public class CMobilStartButtonInfo_Kunden : CMobilStartButtonInfo_StammdatenDoc
	{
		public CMobilStartButtonInfo_Kunden() : base("Kunden", null)
		{
			m_CreateDocument = CreateKundenDoc;
		}
		protected virtual PelbeRen.Kunden.DocView.CKundenDoc CreateKundenDoc()
		{
			return new PelbeRen.Kunden.DocView.CKundenDoc();
		}
	}
}
