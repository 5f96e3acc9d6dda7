/*
 * Reads the NFC availability and enabled flags from Plugin.NFC's CrossNFC.Current and reports
 * false whenever reading a flag throws, so callers never see an exception from these checks.
 */
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.Download;
using ObbeNex.Pages;
using Plugin.NFC;
using PlattformSpecific.Download;
using Xamarin.Forms;

namespace LibAuftrag.NFC
{
	public static class CNFCHelper
	{
		public static bool IsAvailable
		{
			get
			{
				try
				{
					return CrossNFC.Current.IsAvailable;
				}
				catch
				{
					return false;
				}
			}

		}
		public static bool IsEnabled
		{
			get
			{
				try
				{
					return CrossNFC.Current.IsEnabled;
				}
				catch
				{
					return false;
				}
			}

		}
	}
}
