// Stand-in for ZXing.Net.Mobile.Forms (ZXingScannerPage) and ZXing.Mobile (MobileBarcodeScanningOptions).
// There is no camera: the host hands the scanned text to the page on top with ZXingScannerPage.SimulateScan(text).
// The text is encoded with ZXing.Net's real encoder in the first allowed format and decoded again,
// so OnScanResult receives a real ZXing.Result.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);
        public event ScanResultDelegate OnScanResult;

        /// <summary>The scanner page shown last and still scanning (what the host's "qr" command reaches).</summary>
        public static ZXingScannerPage Current { get; private set; }

        readonly ZXing.Mobile.MobileBarcodeScanningOptions m_Options;

        public ZXingScannerPage(ZXing.Mobile.MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            m_Options = options ?? new ZXing.Mobile.MobileBarcodeScanningOptions();
            Title = "Scanner";
            Content = customOverlay ?? new Label { Text = "Kamera: Code vor die Linse halten" };
            Current = this;
        }

        public bool IsScanning { get; set; } = true;

        /// <summary>Host hook: the camera sees a code with this text. Returns false when no page is scanning.</summary>
        public static bool SimulateScan(string text) => Current != null && Current.Scan(text);

        public bool Scan(string text)
        {
            if (!IsScanning)
                return false;
            var format = m_Options.PossibleFormats.Count > 0 ? m_Options.PossibleFormats[0] : BarcodeFormat.QR_CODE;
            var encodeHints = new Dictionary<EncodeHintType, object> { { EncodeHintType.CHARACTER_SET, "UTF-8" } };
            BitMatrix matrix = new MultiFormatWriter().encode(text, format, 300, 300, encodeHints);
            var pixels = new byte[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
                for (int x = 0; x < matrix.Width; x++)
                    pixels[y * matrix.Width + x] = matrix[x, y] ? (byte)0 : (byte)255;
            var source = new PlanarYUVLuminanceSource(pixels, matrix.Width, matrix.Height, 0, 0, matrix.Width, matrix.Height, false);
            var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.POSSIBLE_FORMATS, m_Options.PossibleFormats.DefaultIfEmpty(format).ToList() } };
            Result result = new MultiFormatReader().decode(new BinaryBitmap(new HybridBinarizer(source)), hints);
            if (result == null)
                return false;
            OnScanResult?.Invoke(result);
            return true;
        }
    }
}
