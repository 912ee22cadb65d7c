/*
 * Lets the user pick a category and a QR code count, checks both, and posts a comma-joined request
 * with the store code and a random two-digit suffix. On success it opens a browser page keyed by
 * the same values with the commas removed, then clears the form.
 */
using System;
using TelescopeMobile.services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using Button = Xamarin.Forms.Button;
using Entry = Xamarin.Forms.Entry;

namespace TelescopeMobile.views.shelf {
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class printQR : ContentPage {
    public printQR() {
      InitializeComponent();
      txt_stcode.Text = BaseUri.st_code.ToString();
    }

    private async void qrCreate() {
      // The click handler disabled the button, so each exit path here turns it back on.
      if (await check_validity() == false) {
        btn_print.IsEnabled = true;
        return;
      }

      // Example: index 2, amount 15, store 301, random 47 gives "2,15,301,47".
      var printListcode = pickerCat.SelectedIndex + "," + Convert.ToInt32(txt_no_qrcode.Text) + "," +
                              BaseUri.st_code + "," + new Random().Next(10, 99);

      A_indicator.IsRunning = true;


      // print qrcode
      bool saved = await new PostService<string>().startPost(printListcode, "shelfCom/printqrcode/");
      //end print qrcode

      if (saved) {
        // Strips the commas, so the server batch is identified by digits alone: index 2, amount
        // 15, store 301, random 47 gives "215301 47" joined as 21530147. Four-digit stores with
        // large amounts pass Int32, so the digits are read as Int64.
        var printListNumber = System.Convert.ToInt64(printListcode.Replace(",", ""));

        await Browser.OpenAsync("https://print-portal.example/printCategoryBarcode/qrCategory2?printListcode=" + printListNumber, BrowserLaunchMode.SystemPreferred);

        //clear
        txt_no_qrcode.Text = "";
        // Index 0 fails check_validity, so the next print needs a new category.
        pickerCat.SelectedIndex = 0;
      }

      A_indicator.IsRunning = false;
      btn_print.IsEnabled = true;
    }

    private void btn_print_Clicked(object sender, EventArgs e) {
      // Disabled before the call so taps during the awaited post send no duplicate request.
      btn_print.IsEnabled = false;
      qrCreate();
    }

    private async System.Threading.Tasks.Task<bool> check_validity() {
      int amount = 0;
      // Empty, non-numeric or out-of-range text fails and is cleared, so the blank check rejects
      // it; zero or negative amounts still pass.
      bool parsingResult = Int32.TryParse(txt_no_qrcode.Text, out amount);
      if (parsingResult == false) {
        txt_no_qrcode.Text = "";
      }

      if (String.IsNullOrWhiteSpace(txt_no_qrcode.Text)) {
        return false;
      }

      // Index 0 and -1 (no selection) both count as no category chosen.
      if (pickerCat.SelectedIndex < 1) {
        return false;
      }

      return true;
    }
  }
}
