/*
 * Collects price-recall entries one item at a time on an admin page and posts them together as one
 * batch. A barcode is typed or scanned, then looked up through the GET service. The returned name
 * and rms code are held in _tmpItem. When Add is pressed, the typed reason and prices complete
 * that item, it joins _recall_List and a fresh _tmpItem starts. Save posts the whole list and
 * empties it only when the post reports success.
 */
using System;
using System.Collections.Generic;
using TelescopeMobile.Models;
using TelescopeMobile.Models.service;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class neoRecallItem : ContentPage
    {
        /// <summary>
        /// Holds the entries added but not yet saved. The list view shows this list after each Add
        /// or Save.
        /// </summary>
        List<recall_model> _recall_List = new List<recall_model>();
        /// <summary>
        /// Holds the item being built: the lookup fills its name and rms, and Add fills the rest.
        /// It is replaced after each Add so entries already in the list are not changed later.
        /// </summary>
        recall_model _tmpItem = new recall_model();

        public neoRecallItem()
        {
            InitializeComponent();

            // Divides the pixel size by the display density to get device-independent units, so
            // the main stack matches the screen size.
            stack_main.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            stack_main.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

            ImageSource save_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.saveicon.png");
            btn_save.ImageSource = save_icon;
        }

        private void clear_box()
        {
            txt_itembarcodeEntry.Text = null;
            txt_itembcode.Text = null;
            txt_itemname.Text = null;
            txt_reason.Text = null;
            txt_currentPrice.Text = null;
            txt_newPrice.Text = null;
            txt_itembarcodeEntry.Focus();
        }

        async void getIteminfo(string itemBcode)
        {
            try
            {
                // A null barcode only resets the form. An empty string, such as a failed scan
                // parse, is still sent to the service.
                if (itemBcode == null)
                {
                    clear_box();
                    return;
                }

                activity_Indi.IsRunning = true;
                activity_Indi.IsVisible = true;
                // Add stays disabled while the lookup runs, so validation cannot read a
                // half-filled _tmpItem.
                btnAdd.IsEnabled = false;

                var reply = await new services.GetService().startGet(itemBcode, "itemlookup/srch/");

                if (!string.IsNullOrWhiteSpace(reply))
                {
                    var item = Newtonsoft.Json.JsonConvert.DeserializeObject<item_data>(reply);
                    txt_itemname.Text = item.eng_name;

                    // The stored name comes from extract_en_name, which is given both the English
                    // and Arabic names, while the box shows only the English one.
                    _tmpItem.item_name = new extract_en_name().return_eng_name(item.eng_name, item.ar_name);
                    _tmpItem.rms = item.rms_code;
                }
                else
                {
                    // Resets the item so a name and code from an earlier lookup cannot be added
                    // under this barcode.
                    _tmpItem = new recall_model();
                    await DisplayAlert("", "item not available", "Ok");
                    clear_box();
                }

                activity_Indi.IsRunning = false;
                activity_Indi.IsVisible = false;
                btnAdd.IsEnabled = true;
            }
            catch
            {
                // Any exception during the request or JSON parsing resets the item and busy state,
                // like an empty reply does.
                _tmpItem = new recall_model();
                activity_Indi.IsRunning = false;
                activity_Indi.IsVisible = false;
                btnAdd.IsEnabled = true;
                await DisplayAlert("", "item not available", "Ok");
                clear_box();
            }
        }

        private void btnClear_Clicked(object sender, EventArgs e)
        {
            clear_box();
        }

        private async void btn_itemscan_Clicked(object sender, EventArgs e)
        {

            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                // getIteminfo is not awaited, so the entry box clears at once while the lookup
                // continues.
                getIteminfo(txt_itembarcodeEntry.Text);
                txt_itembarcodeEntry.Text = null;
            }
            else
            {
                var scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage();
                await Navigation.PushAsync(scanPage);
                // The handler sets IsScanning to false before anything else, then pops the scanner
                // page on the main thread.
                scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync();
                        // The box shows the raw trimmed scan, even when the lookup uses a
                        // converted value.
                        txt_itembcode.Text = result.Text.Trim();

                        string _tmp_itembcode = null;

                        try
                        {
                            // For example, a 17-character scan "X0001234567890123" gives
                            // Substring(1, 16) = "0001234567890123", which becomes
                            // "1234567890123".
                            if (result.Text.Length > 15)
                            {
                                // Scans longer than 15 characters take up to 16 characters after
                                // the first one and read them as a whole number, which drops
                                // leading zeros.
                                _tmp_itembcode = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                            }
                            else
                            {
                                _tmp_itembcode = result.Text;
                            }
                        }
                        catch
                        {
                            // A non-digit character makes the conversion throw, and the empty
                            // string is then passed to the lookup.
                            _tmp_itembcode = "";
                        }
                        getIteminfo(_tmp_itembcode);
                    });
                };
            }
        }



        private void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {
            getIteminfo(txt_itembarcodeEntry.Text);
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            if (check_allBox_filled())
            {
                _tmpItem.recall_reason = txt_reason.Text;
                _tmpItem.current_price = txt_currentPrice.Text;
                _tmpItem.new_price = txt_newPrice.Text;
                _tmpItem.task_date = new dateToInt().dateToint().ToString();
                _recall_List.Add(_tmpItem);

                // Setting the same list instance again would not count as a change, so an empty
                // list is set first to make the view reload.
                recall_listview.ItemsSource = new List<recall_model>();
                recall_listview.ItemsSource = _recall_List;

                _tmpItem = new recall_model();
                clear_box();
                // Add stays disabled until the next lookup finishes.
                btnAdd.IsEnabled = false;
            }
        }

        private bool check_allBox_filled()
        {

            // The message is set first and is cleared only when every check passes.
            txt_error.Text = "please, complete all fields";
            if (string.IsNullOrWhiteSpace(_tmpItem.item_name))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(_tmpItem.rms.ToString()))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(txt_reason.Text))
            {
                return false;
            }

            // Prices are optional. If either one is blank, both boxes become a single space, so
            // the entry is stored without either price.
            if (string.IsNullOrWhiteSpace(txt_currentPrice.Text) || string.IsNullOrWhiteSpace(txt_newPrice.Text))
            {
                txt_newPrice.Text = " ";
                txt_currentPrice.Text = " ";
            }

            txt_error.Text = null;
            return true;
        }

        private async void btn_save_Clicked(object sender, EventArgs e)
        {
            // With no entries, nothing is posted.
            if(_recall_List.Count == 0)
            {
                return;
            }

            // If the post fails, the list is kept so Save can be pressed again.
            if (await new services.PostService<List<recall_model>>().startPost(_recall_List, "priceRecall/neoRecallItem/"))
            {
                _recall_List = new List<recall_model>();
                recall_listview.ItemsSource = _recall_List;
                clear_box();
            }
        }

    }
}
