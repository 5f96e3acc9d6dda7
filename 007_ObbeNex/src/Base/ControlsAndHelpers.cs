/*
 * Shared helpers and small controls for a Xamarin.Forms app: location lookup with a staleness
 * prompt, image-size probing with SkiaSharp, tappable image and label controls, theme colours that
 * follow dark mode, an OK/Cancel controller for editing pages, and a touch effect that maps view
 * coordinates into Skia canvas pixels. The tappable controls share one pattern: the constructor
 * adds a tap recognizer that calls DoActionNow, which plays the press animation and then runs the
 * bound Command. PageOkCancelHelper attaches to a PageBaseWithProgress through its handler lists,
 * and a single modified flag drives both the OK button's visibility and the discard prompt on
 * close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ObbeNex.AcrIOReplacement;
using ZXing;
using ZXing.Client.Result;
using ZXing.Net.Mobile.Forms;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using System.Net.Http.Headers;
using Encoding = System.Text.Encoding;
using Xamarin.Essentials;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms.Internals;
using TouchTracking;
using System.Xml.Linq;
using System.Xml.Serialization;
using ObbeNex.Pages;
using System.Diagnostics.CodeAnalysis;
using Plugin.Media.Abstractions;
using Plugin.Media;
using PlattformSpecific;
using PlattformSpecific.PermissionHelper;
using ObbeNex.Controls;

namespace ObbeNex.Base
{
	public static class FileExtensions
	{
		/// <summary>
		/// ToUniversalTime treats a value of kind Utc as already universal and a value of kind
		/// Local or Unspecified as local time.
		/// </summary>
		public static DateTime GetLastWriteTimeUTC(this MFFSFile value)
		{
			return value.LastWriteTime.ToUniversalTime();
		}
		public static DateTime GetLastWriteTimeUTC(this MFFSDirectory value)
		{
			return value.LastWriteTime.ToUniversalTime();
		}
	}

	//Geolocation

	public static class GeolocationHelper
	{
		#region Geolocation-Helpers

		/// <summary>
		/// Prefers the cached last-known fix and falls back to a fresh GPS request when there is
		/// none or the user rejects a stale one. Example: a fix taken 12.5 minutes ago exceeds the
		/// 10-minute limit, so the user is asked whether to use it anyway, with 12.5 shown in the
		/// prompt; answering no clears it and a new fix is requested. Exceptions reach the caller.
		/// </summary>
		private static async Task<Location> GetLocationAsync_NoTryCatch(Page Parent)
		{
			Location Location = await Geolocation.GetLastKnownLocationAsync();
			if (Location != null)
			{
				{
					var DtNow = DateTimeOffset.Now;
					var DtTmp = Location.Timestamp;
					double DifMinutes = (DtNow - DtTmp).TotalMinutes;
					if (DifMinutes > 10.0)
					{
						//nicht akzeptabel erwischt. Dann wird die Positionssuche angestartet
						if (!await Parent.DisplayAlert("Achtung", string.Format("Die Positionsmeldung ist {0:0.0} Minuten alt. Trotzdem verwenden?", DifMinutes), "Ja", "Nein"))
						{
							// Clearing the cached fix forces the fresh request below.
							Location = null;
						}
					}
				}
			}
			if (Location == null)
			{
				Location = await Geolocation.GetLocationAsync();
			}
			return Location;
		}
		public static async Task<Location> GetLocationAsync(Page Parent)
		{
			// The permission helper returns a non-empty message when location access is not
			// granted; that message is shown and no location is requested.
			var szPermisstionMsg = await CPermissionHelper.RequestPermissions(new Xamarin.Essentials.Permissions.BasePlatformPermission[]
			{
				new Xamarin.Essentials.Permissions.LocationWhenInUse()
			});
			if (!string.IsNullOrEmpty(szPermisstionMsg))
			{
				await Parent.DisplayAlert("Information", szPermisstionMsg, "OK");
				return null;
			}
			try
			{
				// Both a denied permission and any failure during lookup end in null, after the
				// user has been shown the reason, so callers need to check only for null.
				return await GetLocationAsync_NoTryCatch(Parent);
			}
			catch (Exception ex)
			{
				await Parent.DisplayAlert("Information", ex.Message, "OK");
			}
			return null;
		}

		/// <summary>
		/// Returns kilometres. A null location or a failing calculation yields double.MaxValue, so
		/// a comparison of distances treats an unknown position as farther away than any real one.
		/// </summary>
		public static double CalculateDistance(Location Location1, Location Location2)
		{
			try
			{
				if ((Location1 != null) && (Location2 != null))
				{
					return Location1.CalculateDistance(Location2, DistanceUnits.Kilometers);
				}
			}
			catch (Exception)
			{
			}
			return double.MaxValue;
		}

		public static double CalculateDistance(Location Location, double Latitude, double Longitude)
		{
			return CalculateDistance(Location, new Location(Latitude, Longitude));
		}

		#endregion
	}

	/// <summary>
	/// Image that behaves like a button: a tap runs DoActionNow through the recognizer added in the
	/// constructor.
	/// </summary>
	public class MFImageButton : Xamarin.Forms.Image
	{
		/// <summary>
		/// The property is registered as "Command", so XAML bindings and the Command accessor below
		/// share this one store.
		/// </summary>
		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create("Command",
									typeof(ICommand),
									typeof(ImageButton),
									default(ICommand));

		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create("CommandParameter",
									typeof(object),
									typeof(ImageButton),
									default(object));


		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public MFImageButton()
		{
			Initialize();
		}

		/// <summary>
		/// The press animation runs only when a command is bound, and the command starts only after
		/// the animation has finished.
		/// </summary>
		public async void DoActionNow()
		{
			

			if (Command != null)
			{
				await CCommon.ShowPress(this);

				Command.Execute(CommandParameter);
			}
		}
		/// <summary>
		/// Each read creates a new Command; the recognizer added in Initialize keeps the instance
		/// it received.
		/// </summary>
		ICommand TransitionCommand
		{
			get
			{
				return new Command(() =>
				{
					DoActionNow();
				});
			}
		}

		/// <summary>
		/// Runs from the constructor; calling it again adds a second recognizer, and one tap would
		/// then run the command twice.
		/// </summary>
		public void Initialize()
		{
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = TransitionCommand
			});
		}

		/// <summary>
		/// Selected items get the darker menu shade; unselected ones fall back to the plain menu
		/// background.
		/// </summary>
		public void ShowSelected(bool bSelected)
		{
			BackgroundColor = bSelected ? CColors.m_MenuBtnBkSelected : CColors.m_MenuBk;
		}
	}

	public static class ImageHelper
	{
		/// <summary>
		/// Builds a codec over the data, which reads the dimensions without decoding the pixels.
		/// Any failure, including unrecognised data or a codec that cannot be created, gives null
		/// rather than an exception.
		/// </summary>
		public static SKSizeI? GetPictSizeFromStream(Stream stream)
		{
			try
			{
				using (SKData data = SKData.Create(stream))
				{
					if (data != null)
					{
						using (SKCodec codec = SKCodec.Create(data))
						{
							if (codec != null)
							{
								return new SKSizeI(codec.Info.Width, codec.Info.Height);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static SKSizeI? GetPictSizeFromBase64(string ImageBase64)
		{
			try
			{
				// Invalid Base64 throws here and is reported as null by the catch below.
				byte[] imageBytes = Convert.FromBase64String(ImageBase64);
				using (Stream stream = new MemoryStream(imageBytes))
				{
					return GetPictSizeFromStream(stream);
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		public static SKSizeI? GetPictSizeFromFile(string Filename)
		{
			try
			{
				// A missing file, like an unreadable one, yields null.
				MFFSFile file = MFFSFileSystem.GetFile(Filename);
				if ((file != null) && (file.Exists))
				{
					using (Stream stream = file.OpenRead())
					{
						return GetPictSizeFromStream(stream);
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Runs the synchronous probe on a thread-pool thread so decoding does not block the UI
		/// thread; the result is unchanged, null included.
		/// </summary>
		public static async Task<SKSizeI?> GetPictSizeFromBase64Async(string ImageBase64)
		{
			return await Task.Run(() =>
			{
				return GetPictSizeFromBase64(ImageBase64);
			});
		}

		public static async Task<SKSizeI?> GetPictSizeFromFileAsync(string Filename)
		{
			return await Task.Run(() =>
			{
				return GetPictSizeFromFile(Filename);
			});
		}
	}

	/// <summary>
	/// Progress sink that ignores every call, for work that must report progress but should show
	/// nothing.
	/// </summary>
	public class CSetProgressInterfaceSilent : ISetProgressInterface
	{
		public void SetProgress(double Current, double Count, string strProgressText)
		{
		}

		public void SetProgressIndeterminate(string MsgText)
		{
		}
	}

	/// <summary>
	/// Label counterpart of MFImageButton. Unlike the image button, it plays the press animation
	/// even when no command is bound.
	/// </summary>
	public class LabelButton : Label
	{
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create("Command",
									typeof(ICommand),
									typeof(ImageButton),
									default(ICommand));

		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create("CommandParameter",
									typeof(object),
									typeof(ImageButton),
									default(object));

		public LabelButton()
		{
			Initialize();
		}

		public async void DoActionNow()
		{
			await CCommon.ShowPress(this);
			if (Command != null)
			{
				Command.Execute(CommandParameter);
			}
		}
		ICommand TransitionCommand
		{
			get
			{
				return new Command(() =>
				{
					DoActionNow();
				});
			}
		}

		public void Initialize()
		{
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = TransitionCommand
			});
		}

		public void ShowSelected(bool bSelected)
		{
			BackgroundColor = bSelected ? CColors.m_MenuBtnBkSelected : CColors.m_MenuBk;
		}
	}

	public partial class CColors
	{
		/// <summary>
		/// Base brand blue; several fixed colours below are derived from it.
		/// </summary>
		public static readonly Color m_MFBlau = Color.FromHex("#4D9AEF");
		/// <summary>
		/// This and the other dark-mode properties are re-evaluated on every read, so they follow a
		/// mode change, whereas the static readonly fields are fixed when the class is first used.
		/// </summary>
		public static Color m_ColorWindowBackground
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.Black;
				}
				return Color.White;
			}
		}

		public static Color m_ListViewSelColor
		{
			get
			{
				return m_MFBlau;
			}
		}
		public static Color m_ListViewItemColor1
		{
			get
			{
				return m_ColorWindowBackground;
			}
		}
		public static Color m_ListViewItemColor2
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.FromRgb(32, 32, 32);
				}
				// In light mode this keeps the brand hue and saturation and raises the luminosity
				// to 0.9, giving a pale blue tint for alternating list rows.
				return Color.FromHsla(m_MFBlau.Hue, m_MFBlau.Saturation, 0.9, m_MFBlau.A);
			}
		}

		public static Color m_ColorForeground
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.White;
				}
				return Color.Black;
			}
		}

		public static Color m_GetGreenColor
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.LightGreen;
				}
				return Color.DarkGreen;
			}
		}
		public static Color m_GetVioletColor
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.FromRgb(211, 111, 255);
				}
				return Color.DarkViolet;
			}
		}
		public static Color m_GetBlueColor
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.SkyBlue;
				}
				return Color.DarkBlue;
			}
		}
		public static Color m_GetRedColor
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.LightCoral;
				}
				return Color.DarkRed;
			}
		}
		public static Color m_GetGoldColor
		{
			get
			{
				if(CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.FromRgb(248, 215, 139);
				}
				return Color.DarkGoldenrod;
			}
		}

		public static Color m_GetGrayColor
		{
			get
			{
				if (CBackgroundForegroundDesignModeItem.IstDarkmode())
				{
					return Color.LightGray;
				}
				return Color.DarkGray;
			}
		}

		/// <summary>
		/// Captured once at type initialisation, so this keeps the red of whichever mode was active
		/// at that moment.
		/// </summary>
		public static readonly Color m_Warnung = m_GetRedColor;

		public static Color GetLineGeschlossenColor(bool bGeschlossen)
		{
			if (bGeschlossen)
			{
				return m_GetGreenColor;
			}
			else
			{
				return m_ColorForeground;
			}
		}

		public static readonly Color m_MenuBk = m_MFBlau;
		public static readonly Color m_MenuBtnBk = Color.Transparent;
		public static readonly Color m_MenuBtnText = Color.White;
		/// <summary>
		/// Same hue as the brand blue at 80 % of its luminosity, a darker shade for the selected
		/// menu button.
		/// </summary>
		public static readonly Color m_MenuBtnBkSelected = Color.FromHsla(m_MFBlau.Hue, m_MFBlau.Saturation, 0.8 * m_MFBlau.Luminosity, m_MFBlau.A);
		public static readonly Color m_BtnBk = m_MFBlau;
		public static readonly Color m_BtnText = Color.White;
		/// <summary>Colour of separator lines between a list and its notes.</summary>
		public static readonly Color m_ColorTrennlinie = m_MFBlau;
	}

	/// <summary>
	/// Adds OK and Cancel buttons to an editing page and guards against losing unsaved changes. It
	/// hooks into the parent's close, safe-termination and shutdown handler lists; SetModified must
	/// be called whenever the user edits data so these hooks see the change.
	/// </summary>
	public class PageOkCancelHelper
	{
		public delegate Task<CSuccessResult> T_OnUpdateDataFct();

		PageBaseWithProgress m_Parent;
		bool bModified;
		T_OnUpdateDataFct m_OnUpdateDataFct;

		CShortcutImage m_BtnOK;
		CShortcutImage m_BtnCancel;

		public bool m_bShowCancelMessage = true;

		public PageOkCancelHelper(PageBaseWithProgress _Parent, T_OnUpdateDataFct _OnUpdateDataFct)
		{
			m_Parent = _Parent;
			m_Parent.CanClosePageHandler.Add(CanClosePageHandler);
			m_Parent.CanTerminatedPageSafelyHandler.Add(CanTerminatedPageSafelyHandler);
			m_Parent.OnStopApplicationNowHandler.Add(OnStopApplicationNowHandler);

			m_OnUpdateDataFct = _OnUpdateDataFct;

			// The page's own close shortcut and the menu option are switched off, because OK and
			// Cancel take their place.
			m_Parent.m_bHasShortcutPageSchliessen = false;
			m_Parent.m_ToolbarOben.m_bHasMenuOption = false;
			m_Parent.m_AddToShortcutMenuFctArray.Add(AddToShortcutMenu);

			// OK is placed first on the right; Cancel uses the back-arrow image.
			m_BtnOK = m_Parent.m_ToolbarOben.AddAsFirstRightShortcutImageButton("ok.png", OnOK);
			m_BtnCancel = m_Parent.m_ToolbarOben.AddShortcutImageButton("links.png", OnCancel);
		}

		/// <summary>
		/// Reports whether the page can be ended without losing data; the hint text comes from the
		/// parent regardless of the result.
		/// </summary>
		public bool CanTerminatedPageSafelyHandler(out string Meldung)
		{
			Meldung = m_Parent.GetCanTerminatedPageSafelyMsgHint();
			return !bModified;
		}

		protected virtual void OnCancelAfterModified()
		{
		}

		/// <summary>
		/// Closing is allowed at once when nothing changed or the prompt is switched off. Otherwise
		/// the user confirms discarding, and only a confirmed discard calls OnCancelAfterModified.
		/// </summary>
		private async Task<bool> CanClosePageHandler()
		{
			if (!bModified)
			{
				return true;
			}
			if (!m_bShowCancelMessage)
			{
				return true;
			}

			var bCanCancel = await m_Parent.DisplayAlert("Achtung", "Änderungen wirklich verwerfen?", "Ja", "Nein");
			if (bCanCancel)
			{
				OnCancelAfterModified();
			}
			return bCanCancel;
		}

		/// <summary>
		/// Clears the flag so that shutdown is not held up by the discard prompt.
		/// </summary>
		void OnStopApplicationNowHandler()
		{
			bModified = false;
		}

		/// <summary>
		/// Called when the parent rebuilds its shortcut menu, so the OK button is shown only while
		/// there are unsaved changes.
		/// </summary>
		void AddToShortcutMenu()
		{
			m_BtnOK.IsVisible = bModified;
		}

		public void SetModified(bool _bModified = true)
		{
			// The menu is rebuilt only when the flag actually changes, which spares redundant
			// refreshes on repeated edits.
			if (bModified != _bModified)
			{
				bModified = _bModified;
				m_Parent.UpdateShortcutMenu();
			}
		}

		protected virtual async void OnCancel()
		{

			// Closing goes through the parent, which consults CanClosePageHandler and so may
			// prompt before discarding.
			await m_Parent.OnPageSchliessen();
		}

		protected virtual async void OnOK()
		{
			CSuccessResult result;

			try
			{
				// A thrown exception is turned into a failure result carrying its message, so both
				// paths are handled below in the same way.
				result = await m_OnUpdateDataFct();
			}
			catch (Exception Fehler)
			{
				result = CSuccessResult.Fehler(Fehler.Message);
			}

			if (CSuccessResult.Success(result))
			{
				// The flag is cleared before closing so that CanClosePageHandler does not ask to
				// discard data that was just saved.
				bModified = false;
				await m_Parent.OnPageSchliessen();
			}
			else
			{
				// A failure without a message leaves the page open without any notice.
				if ((result != null) && (!string.IsNullOrEmpty(result.Fehlermeldung)))
				{
					await CSuccessResult.ShowFehlermeldung(result, m_Parent);
				}
			}
		}
	}

	public static class SkiaHelper
	{
		/// <summary>
		/// For null or empty text the paint is not used and a zero rectangle is returned.
		/// </summary>
		public static SKRect MeasureText(string Text, SKPaint Paint)
		{
			SKRect bounds = new SKRect(0, 0, 0, 0);
			if (!string.IsNullOrEmpty(Text))
			{
				Paint.MeasureText(Text, ref bounds);
			}
			return bounds;
		}
	}

	/// <summary>
	/// Adapter that lets the zoomable image viewer show exactly one image, taken from the parent's
	/// Base64 string. Navigation, zoom and modification callbacks do nothing, and no custom paint
	/// or drawing is added.
	/// </summary>
	class PageShowBase64ImageHelper : IPageShowImages
	{
		SKImageButton_Base64 m_Parent;
		internal PageShowBase64ImageHelper(SKImageButton_Base64 _Parent)
		{
			m_Parent = _Parent;
		}
		public int GetCurIndex()
		{
			return 0;
		}

		public Stream GetImage()
		{
			// Decodes again on every call and returns a new stream each time; invalid Base64
			// throws to the caller.
			byte[] imageBytes = Convert.FromBase64String(m_Parent.ImageAsBase64);
			return new MemoryStream(imageBytes);
		}

		public int GetImageCount()
		{
			return 1;
		}

		public string GetTextLadeBild()
		{
			return "Lade Bild";
		}

		public Label GetUeberschriftLabel()
		{
			return m_Parent.m_MainParent.GetUeberschriftLabel();
		}

		public void OnButtonClicked(bool bIncr)
		{
		}

		public void OnZoomChanged()
		{
		}

		public void SetModified(bool bModified = true)
		{
		}

		public bool SpecialPaintCanvas(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
		{
			return false;
		}

		public virtual void PostDrawImage(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
		{
		}

		public void PostProcessImage(ref SKImage img)
		{
		}

		public SKPaint GetSKPaintForDrawImage()
		{
			return null;
		}
	}

	public class SKImageButton_Base64 : ImageWithZoom
	{
		internal PageBaseWithProgress m_MainParent;
		public SKImageButton_Base64(PageBaseWithProgress _Parent) :
			base (null)
		{
			m_MainParent = _Parent;
			SetParent(new PageShowBase64ImageHelper(this));
			Initialize();
			this.HorizontalOptions = LayoutOptions.Center;
			this.VerticalOptions = LayoutOptions.Center;
		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public List<CDrawingObjectPath> Markierungen
		{
			get { return (List<CDrawingObjectPath>)GetValue(MarkierungenProperty); }
			set { SetValue(MarkierungenProperty, value); }
		}

		public string ImageAsBase64
		{
			get { return (string)GetValue(ImageAsBase64Property); }
			set { SetValue(ImageAsBase64Property, value); }
		}


		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create("Command",
									typeof(ICommand),
									typeof(SKImageButton_Base64),
									default(ICommand));

		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create("CommandParameter",
									typeof(object),
									typeof(SKImageButton_Base64),
									default(object));

		public static readonly BindableProperty ImageAsBase64Property =
			BindableProperty.Create("ImageAsBase64",
									typeof(string),
									typeof(SKImageButton_Base64),
									default(string));

		/// <summary>
		/// Holds the marking paths as a bindable list; the default is null, not an empty list.
		/// </summary>
		public static readonly BindableProperty MarkierungenProperty =
			BindableProperty.Create("Markierungen",
									typeof(List<CDrawingObjectPath>),
									typeof(SKImageButton_Base64),
									null);

		public async void DoActionNow()
		{
			await CCommon.ShowPress(this);

			if (Command != null)
			{
				Command.Execute(CommandParameter);
			}
		}
		ICommand TransitionCommand
		{
			get
			{
				return new Command(() =>
				{
					DoActionNow();
				});
			}
		}

		public void Initialize()
		{
			GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = TransitionCommand
			});
		}
	}
	public static class StringExtensions
	{
		/// <summary>
		/// Null and empty strings are returned unchanged, and a negative length counts as its
		/// absolute value: Left("abcdef", -3) gives "abc".
		/// </summary>
		public static string Left(this string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value)) return value;
			maxLength = Math.Abs(maxLength);

			return (value.Length <= maxLength
					   ? value
					   : value.Substring(0, maxLength)
					   );
		}
	}
	/// <summary>
	/// Touch effect that reports touch positions in canvas pixels instead of device-independent
	/// units, so handlers can use them directly when drawing with Skia.
	/// </summary>
	public class TouchEffectSkia : TouchEffect
	{
		SKCanvasView m_CanvasView;

		public TouchEffectSkia(SKCanvasView _CanvasView)
		{
			m_CanvasView = _CanvasView;
			// Capture keeps the touch stream going to this element after the finger leaves it.
			this.Capture = true;
		}
		/// <summary>
		/// Canvas pixels per view unit: a canvas 1080 pixels wide in a view 360 units wide gives
		/// 3.0.
		/// </summary>
		public double FaktorScreenToSkiaX
		{
			get
			{
				return m_CanvasView.CanvasSize.Width / m_CanvasView.Width;
			}
		}
		public double FaktorScreenToSkiaY
		{
			get
			{
				return m_CanvasView.CanvasSize.Height / m_CanvasView.Height;
			}
		}

		public double ConvertScreenToSkiaX(double p)
		{
			return FaktorScreenToSkiaX * p;
		}
		public double ConvertScreenToSkiaY(double p)
		{
			return FaktorScreenToSkiaY * p;
		}

		public Point ConvertScreenToSkia(Point pt)
		{
			return new Point(ConvertScreenToSkiaX(pt.X), ConvertScreenToSkiaY(pt.Y));
		}

		/// <summary>
		/// Inverse of the screen-to-Skia conversion: with a factor of 3.0, pixel 300 maps back to
		/// 100.
		/// </summary>
		public double ConvertSkiaToScreenX(double p)
		{
			return p / FaktorScreenToSkiaX;
		}
		public double ConvertSkiaToScreenY(double p)
		{
			return p / FaktorScreenToSkiaY;
		}

		public Point ConvertSkiaToScreen(Point pt)
		{
			return new Point(ConvertSkiaToScreenX(pt.X), ConvertSkiaToScreenY(pt.Y));
		}

		static double Clamp(double val, double min, double max)
		{
			if (val < min)
			{
				return min;
			}
			if (val > max)
			{
				return max;
			}
			return val;
		}

		public override void OnTouchAction(Element element, TouchActionEventArgs args)
		{
			// The point is clamped to the element's bounds before conversion so that a drag
			// leaving the view still produces a point on the canvas. Example: width 360 and x =
			// 400 clamp to 359, which maps to 1077 at factor 3.0.
			Point ptWork = args.Location;
			if (element is Xamarin.Forms.VisualElement)
			{
				VisualElement v = (element as VisualElement);
				ptWork.X = Clamp(ptWork.X, 0, v.Width - 1);
				ptWork.Y = Clamp(ptWork.Y, 0, v.Height - 1);
			}
			// A new args object is built because the location is replaced; the id, action type and
			// contact state are passed on unchanged.
			TouchActionEventArgs _args = new TouchTracking.TouchActionEventArgs(args.Id, args.Type, ConvertScreenToSkia(ptWork), args.IsInContact);

			base.OnTouchAction(element, _args);
		}
	}
}
