/*
 * Lets staff look up store items by typed or camera-scanned barcode, pick or auto-fill an expiry
 * month and year, and post each item to a shelf, keeping a running list of what was added. A
 * lookup fills searchResult and the item labels, then starts the image and recall requests without
 * waiting for them. Add builds a store_items record from searchResult and the pickers, and
 * saveitem posts it and puts it at the top of neoitem. Clearing the form nulls searchResult, so a
 * new lookup is needed before the next Add.
 */
using Microcharts;
using Models.minor_models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using TelescopeMobile.Models;
using TelescopeMobile.Models.service;
using TelescopeMobile.services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TelescopeMobile.views.shelf
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class additemtoshelf : ContentPage
    {
        /// <summary>
        /// Items saved from this page, newest first; also rejects duplicates before they are
        /// posted.
        /// </summary>
        List<store_items> neoitem = new List<store_items>();
        string Stand_code;
        string cat_Type;
        item_data searchResult = new item_data();
        List<item_data> listResult = new List<item_data>();

        public additemtoshelf(string stand_code, string catType, List<store_items> oldList = null )
        {
            InitializeComponent();
            fill_picker();
            Stand_code = stand_code;
            cat_Type = catType;
           
            if (oldList != null)
            {
                // The caller's list is kept by reference, so items saved here are inserted into
                // that same list.
                neoitem = oldList;
                scannedList.ItemsSource = oldList;
                txt_titleCount.Text = "Added items : " + neoitem.Count.ToString();
            }
         

            txt_itembarcodeEntry.Focus();
        }

        /// <summary>
        /// Index 0 of each picker is a blank entry meaning "not chosen", so month index equals
        /// month number ("03" is index 3), which fill_expBox relies on.
        /// </summary>
        private void fill_picker() {
            pickerMM.Items.Add("");
            pickerYY.Items.Add("");
            for (int a = 1; a < 10; a++)
            {
                pickerMM.Items.Add("0" + a.ToString());
            }
            pickerMM.Items.Add("10");
            pickerMM.Items.Add("11");
            pickerMM.Items.Add("12");

            // Years run from two years before the current year through six years after it, nine
            // entries after the blank.
            int year = DateTime.Now.Year - 2;
            while (year < DateTime.Now.Year + 7) {
                pickerYY.Items.Add(year.ToString());
                year++;
            }
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            if (searchResult == null)
            {
              return;
            }

            // Index 0 is the blank entry, so both month and year must be chosen before anything is
            // saved.
            if (pickerMM.SelectedIndex < 1 || pickerYY.SelectedIndex < 1){
                return;
            }
            string barcode = null;
            // A GTIN of "-" means there is none, so the national barcode is stored instead.
            if (searchResult.Gtin_barcode == "-")
            {
                barcode = searchResult.Nat_barcode.ToString();
            }
            else
            {
                barcode = searchResult.Gtin_barcode;
            }

            store_items store_items = new store_items
            {
                shelf_barcode = Convert.ToInt32(Stand_code),
                storeCode = BaseUri.st_code,
                item_name_en = searchResult.eng_name,
                item_name_ar = searchResult.ar_name,
                RMS = searchResult.rms_code,
               
                GTINorBarcode = Convert.ToDouble(barcode),
                     exp_date =  Convert.ToInt32(pickerYY.SelectedItem.ToString()+pickerMM.SelectedItem.ToString()),
                   addn_date = new dateToInt().dateToint(0), 
                item_img = "",
                colorItem = "",
            };
            saveitem(store_items);
            clear_box();
        }
        /// <summary>
        /// Resets every input and hides the price, but leaves btnAdd as it is and the added-items
        /// list untouched.
        /// </summary>
        void clear_box()
        {
            txt_itembarcodeEntry.Text = null;
            txt_itembcode.Text = null;
            txt_itemname.Text = null;
            pickerYY.SelectedIndex = 0;
            pickerMM.SelectedIndex = 0;
            txt_itembarcodeEntry.Focus();
            txt_price.IsVisible = false;
            // The looked-up item is dropped, so Add cannot save an item the form no longer shows.
            searchResult = null;
        }
        /// <summary>
        /// Disables Add while the request runs; on an empty reply or any exception it shows an
        /// alert and clears the form, and Add stays disabled until a later lookup succeeds.
        /// </summary>
        async void getIteminfo(string itemBcode)
        {
            try
            {
                if (itemBcode == null)
                {
                    clear_box();
                    return;
                }
                // Expiry is read from the raw input first, because the lookup may fail and clear
                // the pickers afterwards.
                fill_expBox(itemBcode);
                btnAdd.IsEnabled = false; 
                  string response = await new GetService().startGet(itemBcode, "itemlookup/srch/");

                if (!String.IsNullOrWhiteSpace(response))
                {
                    item_data _item_Data = JsonConvert.DeserializeObject<item_data>(response);
                    // searchResult is replaced only on success; a failed lookup clears the form and
                    // with it the previous item.
                    searchResult = _item_Data;
                    txt_itemname.Text = _item_Data.eng_name + "\n" + _item_Data.ar_name;
                    txt_itembcode.Text = _item_Data.Nat_barcode.ToString();
                    txt_price.Text = _item_Data.item_price.ToString() + " SAR";

                    load_item_image(_item_Data.rms_code, _item_Data.eng_name);
                   
                   btnAdd.IsEnabled = true;
                    // Not awaited, so the recall banner can update after Add is already enabled.
                    recal_detector(itemBcode);
                }
                else
                {
                    await DisplayAlert("", "item not available", "Ok");
                    clear_box();
                }
            }
            catch
            {
                await DisplayAlert("", "item not available", "Ok");
                clear_box();
            }
        }

        private async void recal_detector(string itemBarcode) {
           var response = await new GetService().startGet(itemBarcode, "priceRecall/recallList/");
            // A null reply counts as no recalls and hides the banner; only the first recall's
            // reason is shown.
            var recalls = response == null ? null : JsonConvert.DeserializeObject<List<recall_model>>(response);
            if (recalls?.Count > 0)
            {
                txt_recall_alert.Text = "Recall Alarm for : " + recalls[0].recall_reason;
                txt_recall_alert.IsVisible = true;
            }
            else {
                txt_recall_alert.IsVisible = false;
            }
        }
        private async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // Typed text is looked up directly and the entry is emptied; an empty entry opens the
            // camera scanner instead.
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                getIteminfo(txt_itembarcodeEntry.Text);
                fill_expBox(txt_itembarcodeEntry.Text);
                txt_itembarcodeEntry.Text = null;
            }
            else
            {
                ZXingScannerPage scanPage = new ZXingScannerPage();
                await Navigation.PushAsync(scanPage);
                // The handler runs off the UI thread, so popping the page and touching controls is
                // sent to the main thread.
                scanPage.OnScanResult += (result) =>
                 {
                     // Stop analysis until we navigate away so we don't keep reading barcodes
                     scanPage.IsScanning = false;

                     Device.BeginInvokeOnMainThread(async () =>
                     {
                         await Navigation.PopAsync();

                         txt_itembcode.Text = result.Text.Trim();
                         string barcode = null;

                         try
                         {
                             // Inputs over 15 characters are read as coded barcodes: up to 16
                             // digits after the first character become the lookup code, and the full text
                             // still feeds the expiry pickers.
                             if (result.Text.Length > 15)
                             {
                                 // Converting through a long drops leading zeros and throws on
                                 // non-digits; in that case the empty barcode leads to a lookup
                                 // with "" that ends in the failure alert.
                                 barcode = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                                 fill_expBox(result.Text);
                             }
                             else {
                                 barcode = result.Text;
                             }
                         }
                         catch
                         {
                             barcode = "";
                         }

                         getIteminfo(barcode);
                     });
                 };
            }
        }
        /// <summary>
        /// Inputs under 15 characters cannot hold an expiry and leave the pickers as they are;
        /// parse errors are swallowed the same way.
        /// </summary>
        void fill_expBox(string bCode) {
            if (bCode.Length<15)
            {
                
                return;
            }
            try
            {
                gtinExpdate gtin = new retrieveExpdate()._gtinExpdate(bCode);
                if (gtin.MMonth > 0 && gtin.YYear > 0)
                {
                    pickerYY.SelectedItem = gtin.YYear.ToString();
                    // Works as an index because picker index equals month number, e.g. month 7
                    // selects "07".
                    pickerMM.SelectedIndex = gtin.MMonth;
                }
            }
            catch { }
        }
        private void btnClear_Clicked(object sender, EventArgs e)
        {
            clear_box();
        }

        /// <summary>
        /// An RMS of 0 means the lookup gave no usable item, so nothing is posted.
        /// </summary>
        async void saveitem(store_items _store_Items) {

            
            if (_store_Items.RMS == 0)
            {
                await DisplayAlert(null, "failed to save item , plz close app and try again", "Ok");
                return;
            }
            
            if (!notDuplicated(_store_Items))
                return;
            
           bool saved =  await new PostService<store_items>().startPost(_store_Items, "shelfCom/neoShelfitms/", null);

            if (saved == true)
            {
                neoitem.Insert(0, _store_Items);
                // List<T> raises no change events, so the source is swapped to an empty list and
                // back to make the view redraw with the new first row.
                scannedList.ItemsSource = new List<store_items>();
                scannedList.ItemsSource = neoitem;
                txt_titleCount.Text = "Added items : " + neoitem.Count.ToString();
            }
            else {
                await DisplayAlert(null, "failed to save item , plz close app and try again", "Ok");
            }
            
        }
        /// <summary>
        /// Duplicate means the same RMS and the same expiry; the same item with another expiry is
        /// allowed.
        /// </summary>
        bool notDuplicated(store_items store_Items) {
            foreach (store_items store in neoitem)
            {
                if (store_Items.RMS == store.RMS && store_Items.exp_date == store.exp_date)
                {
                    return false;
                }
            }
            return true;
        }

       

        private void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {
            // Unlike the scan button, this leaves the typed text in the entry.
            getIteminfo(txt_itembarcodeEntry.Text);
        }

        private  async void load_item_image(int itemRMS , string _itemName)
        {
            // When images are turned off, the price label is never shown, since it is only made
            // visible together with the image.
            if (BaseUri._showImages != true)
                return;
           var imgResult =  await new GetService().startGet(itemRMS.ToString(), "itemlookup/_scrapImgSingle/");

            if (imgResult != null)
            {

                ImageSource imageSource = ImageSource.FromUri(new Uri(imgResult));
                img_item.Source = imageSource;
                img_item.IsVisible = true;
                
                txt_price.IsVisible = true;
            }
        }
    }
}
