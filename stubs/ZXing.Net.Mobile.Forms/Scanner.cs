// Stand-in for ZXing.Net.Mobile.Forms: the camera scanner page and the barcode view, with only the
// members the app calls. There is no camera: the stand-in phone hands the page what it "reads".
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        /// <summary>The camera reads <paramref name="text"/> as a QR code.</summary>
        public void Scan(string text) => OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.QR_CODE));
    }

    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView));

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        public BarcodeFormat BarcodeFormat { get; set; }

        public EncodingOptions BarcodeOptions { get; set; }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner { }
}
