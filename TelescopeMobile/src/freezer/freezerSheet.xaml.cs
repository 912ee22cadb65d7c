/*
 * Builds a list of items with expiry months on a phone and sends it off for printing. An item is
 * identified by a typed code, a camera scan or the item picker. getIteminfo looks the code up,
 * fills the pending entry _tmpSingleItem and enables Add. Add stamps the chosen expiry month onto
 * that entry and appends it to _tmpList unless an entry with the same RMS and expiry is already
 * there. Print gives every listed entry one shared print code, posts the list, and on success
 * opens the print view in the browser.
 */
using System;
using System.Collections.Generic;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using TelescopeMobile.Models;
using CsvHelper;
using Microcharts;
using SkiaSharp;
using Microcharts.Forms;
using TelescopeMobile.services;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace TelescopeMobile.views.freezer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class freezerSheet : ContentPage
    {
        /// <summary>
        /// Entries the user has added; shown in freezer_listview and posted by Print.
        /// </summary>
        List<fridgeSheet> _tmpList = new List<fridgeSheet>();
        /// <summary>
        /// Pending entry filled by getIteminfo; btnAdd completes it and then replaces it.
        /// </summary>
        fridgeSheet _tmpSingleItem = new fridgeSheet();
        /// <summary>
        /// Matches pickerItem entries shifted by one because of that picker's blank first entry.
        /// </summary>
        List<fridgeSheet> fridgeItems = new List<fridgeSheet>();

        public freezerSheet()
        {

            InitializeComponent();
            fill_picker();
            load_fridge_items();
        }

        private void fill_picker()
        {
            // Index 0 is a blank entry meaning no choice; btnAdd rejects index below 1, and
            // clear_box resets to it.
            pickerMM.Items.Add("");
            pickerYY.Items.Add("");
            // Month index equals month number (index 3 is "03"), which fill_expBox relies on.
            for (int a = 1; a < 10; a++)
            {
                pickerMM.Items.Add("0" + a.ToString());
            }
            pickerMM.Items.Add("10");
            pickerMM.Items.Add("11");
            pickerMM.Items.Add("12");
            // Nine years, from two before the current year through six after.
            for (int a = DateTime.Now.Year - 2; a < DateTime.Now.Year + 7; a++)
            {
                pickerYY.Items.Add(a.ToString());
            }

        }

        private void clear_box()
        {
            txt_itembcode.Text = "";
            txt_itembarcodeEntry.Text = null;
            txt_itemname.Text = null;
            pickerYY.SelectedIndex = 0;
            pickerMM.SelectedIndex = 0;
            pickerItem.SelectedIndex = 0;
        }

        /// <summary>
        /// A null code only clears the form. An empty reply or any exception shows an alert and
        /// clears it. Only a successful lookup enables Add.
        /// </summary>
        private async void getIteminfo(string itemBcode)
        {
            String result;
            try
            {
                if (itemBcode == null)
                {
                    clear_box();
                }
                else
                {
                    result = await (new GetService()).startGet(itemBcode, "itemlookup/srch/");
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        item_data itemObject = JsonConvert.DeserializeObject<item_data>(result);
                        txt_itemname.Text = itemObject.eng_name + "\n" + itemObject.ar_name ;
                        txt_itembcode.Text = itemObject.Nat_barcode.ToString();

                        _tmpSingleItem.RMS = itemObject.rms_code;
                        _tmpSingleItem.item_name_ar = itemObject.ar_name;
                        _tmpSingleItem.item_name_en = itemObject.eng_name;
                        _tmpSingleItem.GTINorBarcode = Convert.ToDouble(itemObject.Nat_barcode);
                        _tmpSingleItem.store_code = BaseUri.st_code;

                        btnAdd.IsEnabled = true;
                    }
                    else {
                        await DisplayAlert("", "item not available", "Ok");
                        clear_box();
                    }
                }

            }
            catch
            {
                await DisplayAlert("", "item not available", "Ok");
                clear_box();
            }
        }

        private void btnClear_Clicked(object sender, EventArgs e)
        {
            clear_box();
        }

        private async  void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // A typed code takes precedence over the camera.
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                getIteminfo(txt_itembarcodeEntry.Text);
                // fill_expBox does nothing for codes shorter than 15 characters.
                fill_expBox(txt_itembarcodeEntry.Text);
                txt_itembarcodeEntry.Text = null;

            }
            else if (BaseUri.ph_code == 11656)
            {
                ZXingScannerPage scanPage = new ZXingScannerPage();

                await Navigation.PushAsync(scanPage);

                // Each click pushes a new scanner page with its own handler.
                scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;
                    // Navigation and control updates are made on the main thread.
                    Device.BeginInvokeOnMainThread(
                   async () =>
                    {
                        await Navigation.PopAsync();
                        txt_itembcode.Text = result.Text.Trim();
                        string itemCode = null;

                        try
                        {
                            // Scans of 15 characters or fewer are used unchanged. For a
                            // 16-character scan, 15 characters starting at index 1 are taken.
                            if(result.Text.Length > 15) {
                                // Characters 1 to 16 of a long scan are read as a whole number, which
                                // drops leading zeros; any parse failure falls back to an empty
                                // code.
                                itemCode = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                                fill_expBox(result.Text);
                            }else
                                itemCode = result.Text;
                        }
                        catch
                        {
                            itemCode = "";
                        }
                        // An empty code is not null, so it still goes to the lookup rather than
                        // just clearing the form.
                        getIteminfo(itemCode);
                    });

                };


            }
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {

            // Needs a looked-up name plus a month and year chosen past the blank entries.
            if (string.IsNullOrWhiteSpace(txt_itemname.Text) || pickerMM.SelectedIndex < 1 || pickerYY.SelectedIndex < 1)
                return;
            // Year text followed by two-digit month text, read as one number, so year Y and month
            // "03" give Y03.
            _tmpSingleItem.expDate = Convert.ToInt32(pickerYY.SelectedItem.ToString() + pickerMM.SelectedItem);
            // A duplicate is dropped silently, but the form is still cleared.
            if (notDuplicated(_tmpSingleItem))
                _tmpList.Add(_tmpSingleItem);

            // A fresh instance keeps the next lookup from changing the entry already in the list.
            _tmpSingleItem = new fridgeSheet();
            btnAdd.IsEnabled = false;
            // Resetting to null makes the list view redraw the same list instance.
            freezer_listview.ItemsSource = null;
            freezer_listview.ItemsSource = _tmpList;
            clear_box();
        }

        private void fill_expBox(string bCode)
        {
            if (bCode.Length < 15)
                return;
            try
            {
                // Any failure here is swallowed, leaving the pickers unchanged.
                var exp=new retrieveExpdate()._gtinExpdate(bCode);
                if (exp.MMonth > 0 && exp.YYear > 0)
                {
                    this.pickerYY.SelectedItem = exp.YYear.ToString();
                    // Works because picker index equals month number.
                    this.pickerMM.SelectedIndex = exp.MMonth;
                }

                
            }
            catch{
            }
        }
        private async void btn_print_Clicked(object sender, EventArgs e)
        {
            btn_print.Text = "wait ...";
            btn_print.IsEnabled = false;
            // Store code digits followed by a random number from 1000 to 9999, e.g. store 12 and
            // 4821 give "124821".
            var print_code = BaseUri.st_code.ToString() + (new Random()).Next(1000, 9999).ToString();
            foreach (var item in _tmpList)
            {
                item.printCode = Convert.ToInt32(print_code);
            }
            // The browser opens only if the post reports success; the button is restored either
            // way.
            var issued = await (new PostService<List<fridgeSheet>>()).startPost(_tmpList, "archive/fridgeList/");
            if (issued)
                await Browser.OpenAsync("https://fridge-print.example/fridge/fridgeSheet?printListcode="+print_code, BrowserLaunchMode.SystemPreferred);

            btn_print.Text = "Print";
            btn_print.IsEnabled = true;
        }

        /// <summary>
        /// Entries count as duplicates when both RMS and expDate match.
        /// </summary>
        private bool notDuplicated(fridgeSheet _fridgeSheet)
        {
            foreach (var item in _tmpList)
            {
                if (_fridgeSheet.RMS == item.RMS && _fridgeSheet.expDate==item.expDate)
                    return false;
            }
            return true;
        }

        private async void load_fridge_items()
        {
            // Blank entry at index 0, so picker index n maps to fridgeItems[n - 1].
            pickerItem.Items.Add("");
            string result = await (new GetService()).startGet("0", "archive/fridgeAllItems/");
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        List<fridgeSheet> itemObject = JsonConvert.DeserializeObject<List<fridgeSheet>>(result);
                            fridgeItems = itemObject;
                            foreach (var item in itemObject)
                            {
                                pickerItem.Items.Add(item.item_name_en);
                            }
                    }
            

        }

        private void pickerItem_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Choosing the blank entry does nothing.
            if (pickerItem.SelectedIndex == 0)
                return;
            // Picker entries are offset by one from fridgeItems because of the blank first entry.
            txt_itembarcodeEntry.Text = fridgeItems[pickerItem.SelectedIndex - 1].RMS.ToString();
            // The item's RMS is used as the lookup code.
            getIteminfo(txt_itembarcodeEntry.Text);
        }

            private void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {

            // Pressing Completed looks up the typed code but does not fill the expiry pickers.
            getIteminfo(txt_itembarcodeEntry.Text);
        }
    }
    }
