/*
 * Builds a weather list cell, fetches weather data from a web server and keeps the provider and
 * action settings. A caller fills the shared post data on Datenaktualisierung_Wetter and calls
 * DownloadNow, which runs the base update. CreateDownloadTask hands that same post data object to
 * each DownloadTaskWebServer_Wetter. The task adds provider, action and coordinates to the request
 * under the command "XamWetter" and creates the XML container that receives the reply.
 * OnDataLoaded then copies that container back to the update object, where callers read the
 * result. PageWetterDarstellungDaten stores provider and action as a lazily loaded single
 * instance, and MFWetterListView passes tapped items on to its page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using ObbeNex;

using ObbeNex.Data;
using ObbeNex.Controls;
using ObbeNex.AssistentBase;
using ObbeNex.Pages;
using ObbeNex.Base;

using WebServerBase;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using ObbeNex.Download;
using PlattformSpecific.Download;

namespace FenveLio.Wetter
{
    #region ======================= Template ================================

    /// <summary>
    /// Supplies the list cell layout for weather items: location and time on top, then a row with
    /// icon, temperature and a caption column beside a value column.
    /// </summary>
    internal class DataTemplate_WetterItem
    {
        /// <summary>
        /// The returned template runs its factory once for each cell it creates, so every cell gets
        /// its own controls. The binding paths are plain strings resolved against the item in the
        /// cell's binding context, so renaming an item member without changing the path here leaves
        /// the label empty and raises no error.
        /// </summary>
        public static DataTemplate Create(PageBaseWithProgress Parent)
        {
            return new DataTemplate(() =>
            {
                Label OrtLabel = MFViewCell.CreateTransparentLabel("");
                OrtLabel.HorizontalTextAlignment = TextAlignment.Center;
                OrtLabel.LineBreakMode = LineBreakMode.NoWrap;
                OrtLabel.SetBinding(Label.TextProperty, "m_OrtText");
                // Visibility is bound as well as text, so the item can hide its location line.
                OrtLabel.SetBinding(Label.IsVisibleProperty, "m_OrtVisible");

                Label ZeitLabel = MFViewCell.CreateTransparentLabel("");
                ZeitLabel.HorizontalTextAlignment = TextAlignment.Center;
                ZeitLabel.LineBreakMode = LineBreakMode.NoWrap;
                ZeitLabel.SetBinding(Label.TextProperty, "m_ZeitText");

                // The icon is a square three times the default control font size; a default of 14
                // gives 42 by 42.
                int Size = CCommon.DefaultCtrlFontSize * 3;
                SKImageButton_Base64 Icon = new SKImageButton_Base64(Parent)
                {
                    m_BkColor = Color.Transparent,
                    WidthRequest = Size,
                    HeightRequest = Size,
                    Margin = new Thickness(5),
                };
                Icon.ActivatePreviewMode();
                // The image is not a file or resource; it comes from the item as a Base64 string
                // through this binding.
                Icon.SetBinding(SKImageButton_Base64.ImageAsBase64Property, "m_IconBase64");

                Label TemperaturLabel = MFViewCell.CreateTransparentLabel("");
                TemperaturLabel.HorizontalTextAlignment = TextAlignment.Center;
                // This multiplies the font size the label already has, so the temperature is three
                // times the size of the other texts.
                TemperaturLabel.FontSize *= 3;
                TemperaturLabel.LineBreakMode = LineBreakMode.NoWrap;
                TemperaturLabel.SetBinding(Label.TextProperty, "m_TemperaturText");

                StackLayout MainStack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0
                };

                StackLayout TemperaturStack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                // Caption labels carry fixed text and no binding; only the matching value labels
                // are bound.
                Label RegenLabel = MFViewCell.CreateTransparentLabel("Regen");
                RegenLabel.HorizontalTextAlignment = TextAlignment.Start;
                RegenLabel.LineBreakMode = LineBreakMode.NoWrap;
                Label RegenLabelValue = MFViewCell.CreateTransparentLabel("");
                RegenLabelValue.HorizontalTextAlignment = TextAlignment.End;
                RegenLabelValue.LineBreakMode = LineBreakMode.NoWrap;
                RegenLabelValue.SetBinding(Label.TextProperty, "m_RegenText");

                Label LuftdruckLabel = MFViewCell.CreateTransparentLabel("Luftdr.");
                LuftdruckLabel.HorizontalTextAlignment = TextAlignment.Start;
                LuftdruckLabel.LineBreakMode = LineBreakMode.NoWrap;
                Label LuftdruckValue = MFViewCell.CreateTransparentLabel("");
                LuftdruckValue.HorizontalTextAlignment = TextAlignment.End;
                LuftdruckValue.LineBreakMode = LineBreakMode.NoWrap;
                LuftdruckValue.SetBinding(Label.TextProperty, "m_LuftdruckText");

                Label LuftfeuchtigkeitLabel = MFViewCell.CreateTransparentLabel("Luftf.");
                LuftfeuchtigkeitLabel.HorizontalTextAlignment = TextAlignment.Start;
                LuftfeuchtigkeitLabel.LineBreakMode = LineBreakMode.NoWrap;
                Label LuftfeuchtigkeitValue = MFViewCell.CreateTransparentLabel("");
                LuftfeuchtigkeitValue.HorizontalTextAlignment = TextAlignment.End;
                LuftfeuchtigkeitValue.LineBreakMode = LineBreakMode.NoWrap;
                LuftfeuchtigkeitValue.SetBinding(Label.TextProperty, "m_LuftfeuchtigkeitText");

                Label WindLabel = MFViewCell.CreateTransparentLabel("Wind");
                WindLabel.HorizontalTextAlignment = TextAlignment.Start;
                WindLabel.LineBreakMode = LineBreakMode.NoWrap;
                Label WindValue = MFViewCell.CreateTransparentLabel("");
                WindValue.HorizontalTextAlignment = TextAlignment.End;
                WindValue.LineBreakMode = LineBreakMode.NoWrap;
                WindValue.SetBinding(Label.TextProperty, "m_WindText");

                StackLayout TemperaturStack1 = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start
                };
                // The order of the captions sets the order of the rows. It must match the value
                // order below, or captions end up beside the wrong values, because the two columns
                // line up only by position.
                TemperaturStack1.Children.Add(RegenLabel);
                TemperaturStack1.Children.Add(WindLabel);
                TemperaturStack1.Children.Add(LuftdruckLabel);
                TemperaturStack1.Children.Add(LuftfeuchtigkeitLabel);

                StackLayout TemperaturStack2 = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start
                };
                // Same order as the captions: rain, wind, air pressure, humidity.
                TemperaturStack2.Children.Add(RegenLabelValue);
                TemperaturStack2.Children.Add(WindValue);
                TemperaturStack2.Children.Add(LuftdruckValue);
                TemperaturStack2.Children.Add(LuftfeuchtigkeitValue);

                // Icon, temperature, captions and values sit side by side in a single horizontal
                // row.
                TemperaturStack.Children.Add(Icon);
                TemperaturStack.Children.Add(TemperaturLabel);
                TemperaturStack.Children.Add(TemperaturStack1);
                TemperaturStack.Children.Add(TemperaturStack2);

                // The location and time lines stack above the weather row with no spacing between
                // them.
                MainStack.Children.Add(OrtLabel);
                MainStack.Children.Add(ZeitLabel);
                MainStack.Children.Add(TemperaturStack);

                return new MFViewCell(MainStack);
            });
        }

    }
    #endregion


    #region =============== CAssistentSchritt_DatenaktualisierungBase =================================

    // ------------------------------------------------------------
    internal class CAssistentSchritt_DatenaktualisierungWetter : CAssistentSchritt_DatenaktualisierungBase
    {
        // ------------------------------------------------------------
        public CAssistentSchritt_DatenaktualisierungWetter(ObbeNex.AssistentBase.CAssistentMainPage _Parent) : base(_Parent, "Wetter")
        {            
        }

        // ------------------------------------------------------------
        protected override void BuildAktualisierungen(List<WebServerBase.Datenaktualisierung.CDatenaktualisierungBase> Array)
        {            
        }

    }
    #endregion


    #region ==================  Datenaktualisierung_Wetter ============================

    // ***************************************************************************
    /// <summary>
    /// Wetterdaten vom Web-Server laden
    /// </summary>
    // ---------------------------------------------------------------------------
    internal class Datenaktualisierung_Wetter : CDatenaktualisierung<DownloadTaskWebServer_Wetter>
    {
        // -------------------------------
        internal WebServerDataXml_Wetter m_XmlData;
        /// <summary>
        /// Created once and passed by reference to every download task. Values set on its fields
        /// before a download go into that request.
        /// </summary>
        internal DownloadTaskWebServer_Wetter_PostDaten m_PostDaten = new DownloadTaskWebServer_Wetter_PostDaten(); 

        public Datenaktualisierung_Wetter(CAssistentSchritt_DatenaktualisierungWetter _Parent) : base(_Parent)
        {
        }

        // ---------------------------------------------------------------------------
        public override string GetBezeichnung()
        {
            // Display name for this update; it matches the step name given to the base in the step
            // class above.
            return "Wetter";
        }
        // ---------------------------------------------------------------------------
        protected override DownloadTaskWebServer_Wetter CreateDownloadTask()
        {
            // Without this assignment the task's post data would stay null, and the task would
            // send only the base fields.
            DownloadTaskWebServer_Wetter DownloadTask = base.CreateDownloadTask();
            DownloadTask.m_PostDaten = m_PostDaten;

            return DownloadTask;
        }

        // ---------------------------------------------------------------------------
        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            // Passes the Always network setting to the base update logic.
            return CDatenaktualisierungNetworkProperty.Always;
        }

        // ---------------------------------------------------------------------------
        protected override CSuccessResult OnDataLoaded(DownloadTaskWebServer_Wetter DownloadTask)
        {                        
            // This is the only place that sets m_XmlData, so it keeps its previous value until a
            // load succeeds. The result object carries no message.
            m_XmlData = DownloadTask.m_XmlData;
            return CSuccessResult.OK(null);
        }

        // ---------------------------------------------------------------------------
        internal CSuccessResult DownloadNow()
        {
            // Gives internal callers access to the protected base update and returns its result
            // unchanged.
            return DoAktualisierung();
        }        
    }
    #endregion



    #region =================== HTTPData Wetter ============================

    // ***************************************************************************
    /// <summary>
    /// Post-Daten der Wetter-Abfrage
    /// </summary>
    // ---------------------------------------------------------------------------
    internal class DownloadTaskWebServer_Wetter_PostDaten
    {
        /// <summary>
        /// When nothing has been set, empty strings and coordinates of 0 are sent exactly as they
        /// are.
        /// </summary>
        internal string m_Provider = "";
        internal string m_Aktion = "";

        internal double m_Latitude = 0;
        internal double m_Longitude = 0;

        // ---------------------------------------------------------------------------
        internal void InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray)
        {
            ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("Provider", m_Provider);
            ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("Aktion", m_Aktion);
            // The string fields go through the platform-specific array type, so the array must be
            // of that type or the cast throws InvalidCastException. The coordinates use the base
            // type's overload that takes a double.
            HttpPostDataEntityArray.AddPostData("Lat", m_Latitude);
            HttpPostDataEntityArray.AddPostData("Lon", m_Longitude);
        }
    }

    // ***************************************************************************
    /// <summary>
    /// Download-Task der Wetter-Abfrage
    /// </summary>
    // ---------------------------------------------------------------------------
    internal class DownloadTaskWebServer_Wetter : CDownloadTaskWebServer_XmlDoc
    {
        /// <summary>
        /// Created in GetData and kept for the life of the task; OnDataLoaded in the update class
        /// reads it from here.
        /// </summary>
        internal WebServerDataXml_Wetter m_XmlData;
        /// <summary>
        /// Set by Datenaktualisierung_Wetter.CreateDownloadTask; it may be null.
        /// </summary>
        internal DownloadTaskWebServer_Wetter_PostDaten m_PostDaten;
        
        // ---------------------------------------------------------------------------
        protected override string GetCommand()
        {
            // Name of the server command this request asks for.
            return "XamWetter";
        }

        // ---------------------------------------------------------------------------
        protected override CWebServerDataXml GetData()
        {
            // Created only on the first call. Later calls return the same object, so the reply
            // lands in the container that is later read.
            if (m_XmlData == null)
            {
                // The task passes itself in as the owner of the container.
                m_XmlData = new WebServerDataXml_Wetter(this);                
            }
            return m_XmlData;
        }


        // ---------------------------------------------------------------------------
        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            // The base fields come first. If they fail, the error text comes from the base and no
            // weather fields are added.
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
            {
                return false;
            }

            // When no post data is attached, the request goes out with the base fields only.
            m_PostDaten?.InitHttpPostData(HttpPostDataEntityArray);

            return true;
        }
    }
    #endregion

    #region ======================  CAppProperties ==========================

    // ************************************************************
    /// <summary>
    /// Gibt die Darstellungs Daten vor
    /// </summary>
    // ------------------------------------------------------------
    public class PageWetterDarstellungDaten : CAppProperties
    {
        #region --------------- Instance-Daten + XML Parsing -------------------

        /// <summary>
        /// Kept under the short keys "WP" and "WA", which are set in the private constructor.
        /// </summary>
        public CAppPropertyString m_PropWetterProvider;
        public CAppPropertyString m_PropWetterAktion;
        #endregion


        #region -------------- Singelton - Current ----------------

        /// <summary>
        /// Lazy&lt;T&gt; runs CreateCurrent only on the first read of Current. By default it does
        /// so once, even across threads, so all callers share one instance.
        /// </summary>
        private static Lazy<PageWetterDarstellungDaten> _Current = new Lazy<PageWetterDarstellungDaten>(CreateCurrent);
        public static PageWetterDarstellungDaten Current
        {
            get
            {
                return _Current.Value;
            }
        }
        // ---------------------------------------
        private static PageWetterDarstellungDaten CreateCurrent()
        {
            PageWetterDarstellungDaten Instance = new PageWetterDarstellungDaten();
            // Loading here means the first reader of Current already sees the stored values and
            // not the empty defaults.
            Instance.LoadNow();

            return Instance;
        }
        // ---------------------------------------
        private PageWetterDarstellungDaten():base(nameof(FenveLio.Wetter.PageWetter))
        {
            // The keys identify the stored values, and both settings start as empty strings.
            m_PropWetterProvider    = new CAppPropertyString(this, "WP", "");
            m_PropWetterAktion      = new CAppPropertyString(this, "WA", "");
        }
        #endregion

    }
    #endregion


    #region ======================== Controls des Wetters ==========================


    // -------------------------------------------------------------------
    public class MFWetterListView : MFListView<WetterItem>
    {
        // --------------------------------------------
        PageWetter m_PageWetter;


        // --------------------------------------------
        public MFWetterListView(PageWetter _PageWetter)
        {
            // The page may be null; Execute then does nothing.
            m_PageWetter = _PageWetter;
        }

        // --------------------------------------------
        protected override void Execute(WetterItem Item)
        {
            // A tapped item is handed to the page, which holds the handling logic.
            m_PageWetter?.Execute(Item);
        }
    }
    #endregion
}
