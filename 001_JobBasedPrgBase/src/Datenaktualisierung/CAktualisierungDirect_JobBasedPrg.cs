/*
 * Declares an empty abstract base for direct data updates in job-based programs.
 */
using ObbeNex.Base;
using ObbeNex.Pages;
using FenveLio.Datenaktualisierung;


namespace JobBasedPrgBase.Datenaktualisierung
{
	public abstract class CAktualisierungDirect_JobBasedPrg : CAktualisierungDirectBase
	{}
}
