/*
 * Opens a camera scanner restricted to QR codes and passes the decoded text to a callback, then
 * shows the callback's error message if it reports failure. Permissions are checked before the
 * camera prompt; if they were granted only during this call, the user gets a notice and must start
 * the scan again. The scanner page is pushed, stops scanning on its first result, and is popped on
 * the main thread before the callback runs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ObbeNex.Foto;
using ZXing;
using PlattformSpecific.PermissionHelper;

namespace ObbeNex.Base
{
    public static class CScanneQRCode
    {
        public delegate CSuccessResult ScanneQRCodeResultDelegate(String Text);

        public async static void OnScanneQRCode(ObbeNex.Pages.PageBaseWithProgress Parent, ScanneQRCodeResultDelegate ScanneQRCodeResultFct)
        {
            // Read before the camera check, which can request permission, so a grant made during
            // this call can be detected afterwards.
            bool bHabeBereitsPermissions = await CPermissionHelper.CheckStatusPermissions(ObbeNex.Foto.CFotoHelper.GetFotoPermissions());

            if(!await CFotoHelper.IsCameraAvailableAndHavePermissionMitNotification())
            {
                return;
            }
            
            if(!bHabeBereitsPermissions)
            {
                await Parent.DisplayAlert("Hinweis", "Zugriff auf Kamera wurde freigeschaltet.", "OK");
                return;
            }
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions();
            options.PossibleFormats = new List<BarcodeFormat>()
                    {
                        BarcodeFormat.QR_CODE
                    };
            ZXingScannerPage ScanPage = new ZXingScannerPage(options, null);
            Parent.Navigation.PushAsync(ScanPage);
            // The handler sets IsScanning to false at once; the navigation and alerts that follow
            // are sent to the main thread.
            ScanPage.OnScanResult += (result) => {
                                               // Stop analysis until we navigate away so we don't keep reading barcodes
                                               ScanPage.IsScanning = false;
                                               Device.BeginInvokeOnMainThread(async () => {
                                                   await Parent.Navigation.PopAsync();
                                                    // The callback runs after the scanner page has been
                                                    // popped, so any alert appears over Parent.
                                                    CSuccessResult SuccessResult = ScanneQRCodeResultFct(result.Text);
                                                    if (!CSuccessResult.Success(SuccessResult))
                                                   {
                                                       await Parent.DisplayAlert("QRCode", CSuccessResult.GetFehlermeldung(SuccessResult), "OK");
                                                   }
                                               });
            };
        }


    }
}
