/*
 * Provides a GPS tab that captures the device position and shows latitude and longitude as text.
 * The constructor builds a shortcut image and a button, which both call OnVerwendeGPSPosition, and
 * places them above two label lines. The position is kept in public fields, with m_bHasData as the
 * flag. OnVerwendeGPSPosition and InitFrom set these fields and UpdateLabel shows them, so the
 * labels must exist before UpdateLabel runs.
 */
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	public class CTabHeaderCtrlItem_GPS : CTabHeaderCtrlItem, ITabbedDialogBaseTab, ITabbedDialogBase
	{
		private PageBaseWithProgress m_Parent;
		private Label m_lblLatitude;
		private Label m_lblLongitude;

		/// <summary>
		/// Stays false until a location arrives; while false, the coordinate fields are ignored and
		/// both labels show strNV.
		/// </summary>
		public bool m_bHasData = false;
		public double m_Latitude;
		public double m_Longitude;

		public CTabHeaderCtrlItem_GPS(PageBaseWithProgress _Parent) :
			base("GPS", "gps.png")
		{
			m_Parent = _Parent;

			var btnAkt = new CStartButton("akt. Position verwenden", OnVerwendeGPSPosition).GetMainView();
			var shrtAkt = CCommon.CreateShortcutImage("gps.png", () => OnVerwendeGPSPosition());
			var headerShortcuts = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand // notwendig Plattformübergreifend, damit nicht vertical zentriert
			};
			headerShortcuts.Children.Add(shrtAkt);
			headerShortcuts.Children.Add(btnAkt);

			m_Content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					headerShortcuts,
					CreateLabelLine("Latitude", out m_lblLatitude),
					CreateLabelLine("Longitude", out m_lblLongitude)
				}
			};

			// Runs after both labels have been assigned through the out parameters, so the tab
			// opens showing strNV.
			UpdateLabel();
		}

		/// <summary>
		/// Returns a row with a fixed title label and an empty value label; the value label goes
		/// back through lbl for later updates.
		/// </summary>
		private View CreateLabelLine(string Title, out Label lbl)
		{
			lbl = CCommon.CreateLabel("");
			var res = new StackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand, // notwendig Plattformübergreifend, damit nicht vertical zentriert
				Children =
				{
					CCommon.CreateLabel(Title + ": "),
					lbl,
				}
			};

			return res;
		}

		public string GetFehlertext()
		{
			return "GPS wählen";
		}

		public CTabHeaderCtrlItem GetTab()
		{
			return this;
		}

		public bool HasData(out string Fehlermeldung)
		{
			Fehlermeldung = "";
			return m_bHasData;
		}

		public bool NeedData()
		{
			return false;
		}
		private static string strNV = "nicht gewählt";
		private void UpdateLabel()
		{
			if (m_bHasData)
			{
				m_lblLatitude.Text = CCommon.GetDoubleValue(m_Latitude, 4);
				m_lblLongitude.Text = CCommon.GetDoubleValue(m_Longitude, 4);
			}
			else
			{
				m_lblLatitude.Text = strNV;
				m_lblLongitude.Text = strNV;
			}
		}

		/// <summary>
		/// Switches back to the data view before the null check, so a failed lookup still ends the
		/// progress display and keeps the previous values and labels.
		/// </summary>
		private async void OnVerwendeGPSPosition()
		{
			m_Parent.ShowProgress();
			var Location = await GeolocationHelper.GetLocationAsync(m_Parent);
			m_Parent.ShowData();

			if (Location is null)
				return;

			m_bHasData = true;
			m_Latitude = Location.Latitude;
			m_Longitude = Location.Longitude;

			// Failures while updating the labels go to the trace file instead of escaping this
			// async void handler.
			try
			{
				UpdateLabel();
			}
			catch (Exception ex)
			{
				CTraceFile.Current.WriteLine("UpdateLabel\n");
				CTraceFile.Current.WriteLine(ex.Message);
				CTraceFile.Current.WriteLine("\n");
				CTraceFile.Current.WriteLine(ex.StackTrace);
				CTraceFile.Current.WriteLine("\n");
			}
		}

		/// <summary>
		/// Takes over coordinates only when the item has a location; otherwise the tab keeps its
		/// current state.
		/// </summary>
		internal void InitFrom(XmlElementStdZettelItem Item)
		{
			if (Item.HasLocation())
			{
				m_bHasData = true;
				m_Latitude = Item.m_XmlLatitude.Value;
				m_Longitude = Item.m_XmlLongitude.Value;
				UpdateLabel();
			}
		}
	}
}
