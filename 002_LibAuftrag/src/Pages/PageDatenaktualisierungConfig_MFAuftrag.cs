/*
 * Data-update settings page for orders; its only change to the base page is supplying
 * CDatenaktualisierungMFAuftragNetworkConfig.Current as the network configuration.
 */
using JobBasedPrgBase.Datenaktualisierung;
using LibAuftrag.Datenaktualisierung;

namespace LibAuftrag.Pages
{
	public class PageDatenaktualisierungConfig_MFAuftrag : JobBasedPrgBase.Pages.PageDatenaktualisierungJobBasedPrgConfig
	{
		public PageDatenaktualisierungConfig_MFAuftrag() : base()
		{
		}

		protected override CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig()
		{
			return CDatenaktualisierungMFAuftragNetworkConfig.Current;
		}
	}
}
