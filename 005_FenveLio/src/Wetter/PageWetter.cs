/*
 * Shows a weather forecast for the device's current position on a progress page.
 * LadeDaten_CanBlock gets a GPS fix, then downloads from the two configured server URLs in
 * parallel. The first successful answer wins and cancels the other through the shared
 * CancellationTokenSource, and SetData turns it into WetterItem rows. AfterLoadData_UITask then
 * shows either the collected errors in a centered label, or the place name and the list. The
 * provider and action chosen in the menus live in PageWetterDarstellungDaten.Current, are sent
 * with every request, and a change triggers Reload.
 */
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.Stammdaten;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FenveLio.Wetter
{
    public class PageWetter : PageBaseWithProgress
    {
        #region Controls on Page

        protected MFWetterListView                              m_ListView;
        protected Label                                         m_EmptyCtrl;
        protected Label                                         m_LblOrt;
        #endregion

        #region Data

        /// <summary>
        /// Shared by both download tasks and OnCancel. LadeDaten_CanBlock replaces it before each
        /// pair of downloads, because a source stays cancelled once Cancel has been called.
        /// </summary>
        private CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        protected List<WetterItem>                              m_WetterItems;
        /// <summary>
        /// Collects one entry per failed step of the current load. It is cleared at the start of a
        /// load and again when a download succeeds, so a non-empty list after loading means the
        /// page shows errors instead of data.
        /// </summary>
        protected List<CSuccessResult>                          m_ErrorResultArray = new List<CSuccessResult>();
        protected WebServerDataXml_Wetter                       m_XmlData_Wetter;
        private Location                                        m_CurrentLocation;
        private string                                          m_Ort;
        /// <summary>
        /// Set by OnCancel. While it is true, AfterLoadData_UITask leaves the display as it is. It
        /// is reset at the start of each load and after a successful download, so data that still
        /// arrives is shown.
        /// </summary>
        private bool                                            m_bIsManualCancellationRequested = false;
        /// <summary>
        /// Stays true until the first AfterLoadData_UITask that is not suppressed by a cancel.
        /// While it is true, pressing cancel closes the whole page instead of only stopping the
        /// download.
        /// </summary>
        private bool                                            bFirstInitializingData = true;
        #endregion

        #region Class initialisation

        public PageWetter() : base()
        {
            m_bHasShortcutPageSchliessen = true;
            m_ToolbarOben.m_bHasMenuOption = true;
            m_bAlwaysShowToolbarUnten = true;            

            m_ListView = new MFWetterListView(this);
            m_ListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            m_ListView.VerticalOptions = LayoutOptions.FillAndExpand;            
            m_ListView.ItemTemplate = DataTemplate_WetterItem.Create(this);

            m_EmptyCtrl = CCommon.CreateTextLabel("");
            m_EmptyCtrl.HorizontalOptions = LayoutOptions.FillAndExpand;
            m_EmptyCtrl.VerticalOptions = LayoutOptions.FillAndExpand;
            m_EmptyCtrl.HorizontalTextAlignment = TextAlignment.Center;
            m_EmptyCtrl.VerticalTextAlignment = TextAlignment.Center;
            // Hidden until ShowFehler puts an error text into it. After a load, either this label
            // or the list is visible, never both.
            m_EmptyCtrl.IsVisible = false;

            m_LblOrt= CCommon.CreateLabel("");
            // Doubles the default size so the place name stands out as a heading above the list.
            m_LblOrt.FontSize *= 2;
            m_LblOrt.HorizontalOptions = LayoutOptions.Center;
            m_LblOrt.VerticalOptions = LayoutOptions.Center;            
            m_EmptyCtrl.HorizontalTextAlignment = TextAlignment.Center;
            m_EmptyCtrl.VerticalTextAlignment = TextAlignment.Center;

            // The cancel button on the progress overlay calls OnCancel, which stops the running
            // downloads.
            m_CtrlProgressContainer.AddAbbrechen(OnCancel);

        }

        #endregion

        #region PageBase Override       
        
        public override string GetPageSubTitle()
        {
            return "Wetter";
        }

        #endregion

        #region Customization

        /// <summary>
        /// Message to show on top of the weather items if no StationName has be found in WetterErgebnis
        /// </summary>
        /// <returns></returns>
        protected virtual string GetCurrentOrtText()
        {
            // Fallback text built from the raw coordinates. For example, 48.137 and 11.575 give
            // "Lat 48.14° Long 11.58°", with the current culture's decimal separator.
            string Ort = string.Format("Lat {0:0.00}° Long {1:0.00}°", m_CurrentLocation.Latitude, m_CurrentLocation.Longitude);
            CStammdaten_Geodaten_Binary          GeodatenStammdaten = new CStammdaten_Geodaten_Binary();

            var s = GeodatenStammdaten.LadeStammdaten();
            // Loads the place master data synchronously on the loading thread. If loading fails,
            // the coordinate text is returned unchanged.
            s.Wait();
            if (CSuccessResult.Success(s.Result))
            {
                double dist = 0;
                CGeodatenItem_Binary NaechsterOrt = null;

                // Linear nearest-neighbour search. The first item is always taken because
                // NaechsterOrt is still null, and any closer item replaces it. An item whose
                // distance throws is reported by the assert and skipped.
                foreach (var item in GeodatenStammdaten.m_ItemArray)
                {
                    Location LocationArt = new Location(item.m_Breite, item.m_Laenge);

                    try
                    {
                        double Abstand = m_CurrentLocation.CalculateDistance(LocationArt, DistanceUnits.Kilometers);

                        if (NaechsterOrt == null || Abstand < dist)
                        {
                            NaechsterOrt = item;
                            dist = Abstand;
                        }
                    }
                    catch (Exception ex)
                    {
                        CDebug.Assert(false, ex.Message);
                    }
                }

                // Uses the nearest place only within 50 km. A place 12 km away gives its name; if
                // the nearest is 80 km away, or there are no items, the coordinate text stays.
                if (NaechsterOrt != null && dist < 50)
                    Ort = NaechsterOrt.m_Ort;
            }
            return Ort;
        }
        /// <summary>
        /// Appends one WetterItem per result item to m_WetterItems, so SetData must create that
        /// list first.
        /// </summary>
        protected void AddWetterErgebnis(XmlWetterErgebnis Daten)
        {
            XmlWetterErgebnisIconItem XmlIcon;

            foreach (XmlWetterErgebnisItem Item in Daten.m_XmlItemArray.GetList())
            {
                XmlIcon = null;
                // The icon reference is an index into the icon list. With 3 icons, a reference of
                // 3 or of -1 leaves XmlIcon null, and the row is still added without an icon.
                if (Item.m_XmlWetterIconReferenz.Value >= 0 && Item.m_XmlWetterIconReferenz.Value < Daten.m_XmlIconItemArray.GetList().Count)
                    XmlIcon = Daten.m_XmlIconItemArray.GetList()[Item.m_XmlWetterIconReferenz.Value];
                m_WetterItems.Add(new WetterItem(this, Daten, Item, XmlIcon));
            }
        }
        /// <summary>
        /// Runs on a worker task and blocks during DownloadNow. It reports every failure as a
        /// result instead of throwing, and prefixes the URL label so the combined message shows
        /// which server failed.
        /// </summary>
        private CLadeDatenSuccess LadeDaten_CanBlock_URL(string _BezeichnungUrl, string _Url, string _UrlZertifikatFingerabdruck)
        {

            // A task that only reaches this point after the user cancelled, or after the other URL
            // already succeeded, returns at once without downloading.
            if (cancelTokenSource.IsCancellationRequested)
            {
                return new CLadeDatenSuccess(CSuccessResult.Fehler($"{_BezeichnungUrl}: Abbruch durch Benutzer"), null);
            }

            if (string.IsNullOrEmpty(_Url))
                return new CLadeDatenSuccess(CSuccessResult.Fehler($"{_BezeichnungUrl}: nicht angegeben"), null);

            var Aktualisierung = new Datenaktualisierung_Wetter(new CAssistentSchritt_DatenaktualisierungWetter(new ObbeNex.AssistentBase.CAssistentMainPage()));
            // Hands over the shared token source, so OnCancel or the winning task can stop this
            // download.
            Aktualisierung.cancelTokenSource = cancelTokenSource;
            Aktualisierung.m_PostDaten.m_Provider = PageWetterDarstellungDaten.Current.m_PropWetterProvider.GetValueAsString();
            Aktualisierung.m_PostDaten.m_Aktion = PageWetterDarstellungDaten.Current.m_PropWetterAktion.GetValueAsString();
            // m_CurrentLocation is non-null here, because LadeDaten_CanBlock only starts the tasks
            // after a location was found.
            Aktualisierung.m_PostDaten.m_Latitude = m_CurrentLocation.Latitude;
            Aktualisierung.m_PostDaten.m_Longitude = m_CurrentLocation.Longitude;


            Aktualisierung.SetUrlData(_BezeichnungUrl, _Url, _UrlZertifikatFingerabdruck);
            CSuccessResult rr = Aktualisierung.DownloadNow();
            // On success, the parsed XML is returned. On failure, the message is wrapped, for
            // example "URL 2: <message>", and the data is null.
            if (CSuccessResult.Success(rr))
                return new CLadeDatenSuccess(rr, Aktualisierung.m_XmlData);
            else
                return new CLadeDatenSuccess(CSuccessResult.Fehler($"{_BezeichnungUrl}: {CSuccessResult.GetFehlermeldung(rr)}"), null);
        }

        private CLadeDatenSuccess LadeDaten_CanBlock_URL1()
        {
            return LadeDaten_CanBlock_URL("URL 1", WebServerBase.Zugangsdaten.CZugangsdaten.Current.m_Url1, WebServerBase.Zugangsdaten.CZugangsdaten.Current.m_Url1ZertifikatFingerprint);
        }
        /// <summary>
        /// Pairs a download result with its parsed data. Every failure path in this class passes
        /// null for the data.
        /// </summary>
        internal class CLadeDatenSuccess
        {
            internal WebServerDataXml_Wetter m_XmlData;
            internal CSuccessResult m_SuccessResult;

            internal CLadeDatenSuccess(CSuccessResult _SuccessResult, WebServerDataXml_Wetter _XmlData)
            {
                m_SuccessResult = _SuccessResult;
                m_XmlData = _XmlData;

            }
        };
        private CLadeDatenSuccess LadeDaten_CanBlock_URL2()
        {
            return LadeDaten_CanBlock_URL("URL 2", WebServerBase.Zugangsdaten.CZugangsdaten.Current.m_Url2, WebServerBase.Zugangsdaten.CZugangsdaten.Current.m_Url2ZertifikatFingerprint);
        }


        /// <summary>
        /// Blocks while asking for the position. A last known fix is used if it is less than 5
        /// minutes old: a fix 3 minutes old is returned directly, one 7 minutes old or none at all
        /// leads to a fresh request. On null or an exception, Fehlermeldung gets the reason and
        /// null is returned.
        /// </summary>
        protected virtual Location GetLocationNow(ref string Fehlermeldung)
        {
            try
            {
                Task<Location>              getLocation = Geolocation.GetLastKnownLocationAsync();
                getLocation.Wait();
                if (getLocation.Result != null && getLocation.Result != null)
                {
                    if ((DateTimeOffset.Now - getLocation.Result.Timestamp).TotalMinutes < 5)
                    {
                        return getLocation.Result;
                    }
                }

                getLocation = Geolocation.GetLocationAsync();
                getLocation.Wait();
                if (getLocation.Result == null)
                    Fehlermeldung = "Keine aktuelle GPS-Position";
                return getLocation.Result;
            }
            catch (Exception ex)
            {
                Fehlermeldung = ex.Message;
            }
            return null;
        }
        private void SetData(WebServerDataXml_Wetter XmlData)
        {
            m_XmlData_Wetter = XmlData;
            // Creates a new list on every call, before AddWetterErgebnis fills it.
            m_WetterItems = new List<WetterItem>();

            if (m_XmlData_Wetter == null)
            {
                m_ErrorResultArray.Add(CSuccessResult.Fehler("interner Fehler. Keine Daten in PageWetter::SetData"));
            }
            else
            {
                AddWetterErgebnis(m_XmlData_Wetter.m_XmlWetterErgebnis);
                // The station name sent by the server takes precedence. Only when it is empty is
                // the nearest known place, or the coordinate text, used.
                m_Ort = m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlStationName.Value;
                if (string.IsNullOrEmpty(m_Ort))
                    m_Ort = GetCurrentOrtText();
            }
            
        }

        protected override void LadeDaten_CanBlock()
        {
            // Errors from the previous load must not carry over into this one.
            m_ErrorResultArray.Clear();

            m_bIsManualCancellationRequested = false;
            // The weather data comes only through the web server connection. Any other connection
            // type ends the load with this single error.
            if (!WebServerBase.Zugangsdaten.CZugangsdaten.IstVerbindungsTypWebServer)
                m_ErrorResultArray.Add(CSuccessResult.Fehler("Verbindung via MF WebServer notwendig."));
            else
            {
                string Fehlermeldung = "";

                m_CurrentLocation = GetLocationNow(ref Fehlermeldung);
                if (m_CurrentLocation == null)
                {
                    if (string.IsNullOrEmpty(Fehlermeldung))
                    {
                        // Guarantees a non-empty text, so the error display never shows an empty
                        // line.
                        Fehlermeldung = "GetLocationNow ohne Ergebnis aber auch ohne Fehlertext";
                    }
                    m_ErrorResultArray.Add(CSuccessResult.Fehler(Fehlermeldung));
                }
                else
                {
                    cancelTokenSource = new CancellationTokenSource();
                    Task<CLadeDatenSuccess>[] Result = {
                        Task.Run(() => { return LadeDaten_CanBlock_URL1(); }),
                        Task.Run(() => { return LadeDaten_CanBlock_URL2(); })
                    };
                    List<Task<CLadeDatenSuccess>> Tasks = new List<Task<CLadeDatenSuccess>>(Result);
                    // Each WhenAny waits for whichever remaining task finishes next, and that task
                    // is then removed so the next wait covers only the other one. If both fail,
                    // both errors stay and are shown as two lines.
                    while (Tasks.Count > 0)
                    {
                        Task<Task<CLadeDatenSuccess>> cc = Task.WhenAny(Tasks);
                        cc.Wait();

                        Task<CLadeDatenSuccess> r = cc.Result;

                        Tasks.Remove(r);
                        CLadeDatenSuccess dd = r.Result;

                        if (CSuccessResult.Success(dd.m_SuccessResult) && dd.m_XmlData != null)
                        {
                            // The first success with data wins. It stops the other download and
                            // drops the error already recorded from a URL that failed earlier.
                            cancelTokenSource.Cancel();
                            m_ErrorResultArray.Clear();
                            SetData(dd.m_XmlData);
                            m_bIsManualCancellationRequested = false;
                            return;
                        }
                        else
                        {
                            m_ErrorResultArray.Add(dd.m_SuccessResult);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the list and the place label so that only the error text remains visible.
        /// </summary>
        void ShowFehler(string Text)
        {
            m_EmptyCtrl.Text = Text;
            m_EmptyCtrl.IsVisible = true;
            m_LblOrt.IsVisible = false;
            m_ListView.IsVisible = false;            
        }
        protected override void AfterLoadData_UITask()
        {
            // After a manual cancel nothing is changed, and bFirstInitializingData keeps its
            // value.
            if (m_bIsManualCancellationRequested)
                return;
            bFirstInitializingData = false;
            if (m_ErrorResultArray.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder("");

                for (int i = 0; i < m_ErrorResultArray.Count; i++)
                {
                    // One message per line. For example, two failing servers give "URL 1: …" and
                    // "URL 2: …" on separate lines.
                    sb.AppendFormat("{0}\n", CSuccessResult.GetFehlermeldung(m_ErrorResultArray[i]));
                }
                ShowFehler(sb.ToString());
                return;
            }

            if (m_XmlData_Wetter != null)
            {
                // Stores and saves the provider and action that the server actually used, so the
                // next request and the menus match the data on screen.
                PageWetterDarstellungDaten.Current.m_PropWetterProvider.SetValueFromString(m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlProvider.Value);
                PageWetterDarstellungDaten.Current.m_PropWetterAktion.SetValueFromString(m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlAktion.Value);
                PageWetterDarstellungDaten.Current.SaveNow();
                // An error text inside the server result takes precedence over any items it
                // contains.
                if (!string.IsNullOrEmpty(m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlFehlermeldung.Value))
                {
                    ShowFehler(m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlFehlermeldung.Value);
                    return;
                }
            }

            if (m_WetterItems == null || m_WetterItems.Count == 0)
            {
                ShowFehler("Keine Wetterdaten");
            }
            else
            {
                m_EmptyCtrl.IsVisible = false;
                m_LblOrt.Text = m_Ort;
                // The place label is hidden when there is no place text.
                m_LblOrt.IsVisible = !string.IsNullOrEmpty(m_LblOrt.Text);
                m_ListView.IsVisible = true;
                m_ListView.ItemsSource = m_WetterItems;
            }
        }


        #endregion

        #region View

        /// <summary>
        /// Stacks the controls top to bottom: place label, list, error label. AfterLoadData_UITask
        /// switches their visibility.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            Parent.Children.Add(m_LblOrt);
            Parent.Children.Add(m_ListView);
            Parent.Children.Add(m_EmptyCtrl);
        }


        #endregion

        #region Menu

        /// <summary>
        /// Adds one check button per provider from the last loaded data. A provider is checked when
        /// its name matches the stored provider, ignoring case. Before the first successful load,
        /// only the base entries appear.
        /// </summary>
        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            if (m_XmlData_Wetter != null)
            {
                foreach (var Provider in m_XmlData_Wetter.m_XmlVerfuegbareProvider.GetList())
                {
                    string Bezeichnung = Provider.m_XmlName.Value;
                    bool NeuSetzen = CCompare.CompareNoCase(Provider.m_XmlName.Value, PageWetterDarstellungDaten.Current.m_PropWetterProvider.GetValueAsString()) == 0;

                    AddMenuButtonCheck("Provider " + Provider.m_XmlName.Value, () =>
                        {
                            OnSelProvider(Provider.m_XmlName.Value);
                        }, NeuSetzen);
                }
                // A thin separator line below the provider entries.
                m_Menu.Add(new BoxView { Color = CColors.m_MFBlau, HeightRequest = 2 });
            }

        }

        /// <summary>
        /// Adds one text button per action of the provider the server reported. The action the
        /// result was produced with is underlined and marked as selected.
        /// </summary>
        protected override void AddShortcutMenueEintraege()
        {
            if (m_XmlData_Wetter != null)
            {
                XmlWetterProvider Provider = m_XmlData_Wetter.GetProvider(m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlProvider.Value);
                if (Provider != null)
                {
                    foreach (string Aktion in Provider.m_XmlAktionen.GetList())
                    {
                        var v = AddShortcutTextButton(Aktion, () => { OnSelAktion(Aktion); });
                        v.Padding = new Thickness(CCommon.DefaultIconSize / 2, 0);
                        v.FontSize = CCommon.DefaultCtrlFontSize;

                        bool bSelected = CCompare.CompareNoCase(m_XmlData_Wetter.m_XmlWetterErgebnis.m_XmlAktion.Value, Aktion) == 0;

                        if (bSelected)
                            v.TextDecorations = TextDecorations.Underline;

                        v.ShowSelected(bSelected);
                    }
                }
            }
        }
        void OnSelAktion(string Aktion)
        {
            // Reloads only when the action really changes, comparing without regard to case.
            if (CCompare.CompareNoCase(Aktion, PageWetterDarstellungDaten.Current.m_PropWetterAktion.GetValueAsString()) != 0)
            {
                PageWetterDarstellungDaten.Current.m_PropWetterAktion.SetValueFromString(Aktion);
                Reload();
            }
        }
        void OnSelProvider(string Provider)
        {
            if (CCompare.CompareNoCase(Provider, PageWetterDarstellungDaten.Current.m_PropWetterProvider.GetValueAsString()) != 0)
            {
                PageWetterDarstellungDaten.Current.m_PropWetterProvider.SetValueFromString(Provider);
                // Clears the stored action, so the previous provider's action is not sent with the
                // new provider.
                PageWetterDarstellungDaten.Current.m_PropWetterAktion.SetValueFromString("");
                Reload();
            }
        }

        #endregion

        private void OnCancel()
        {
            m_bIsManualCancellationRequested = true;
            cancelTokenSource.Cancel();
            // If no data has been shown yet, there is nothing to go back to, so the page closes.
            if (bFirstInitializingData)
            {
                CloseNow();
            }
        }

        /// <summary>
        /// Does nothing here; derived pages can override it to react to a weather row.
        /// </summary>
        public virtual void Execute(WetterItem Item)
        {
        }

        /// <summary>
        /// Per-row place text is hidden by default. WetterItem.m_OrtVisible reads this value.
        /// </summary>
        public virtual bool OrtJeWetterItemVisible() { return false; }
    }
}
