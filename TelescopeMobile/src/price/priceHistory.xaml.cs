/*
 * Lists price-change batches from a web service, lets the user open one batch, set a label count
 * for each of its items and open a print page in the browser, and separately looks up one item's
 * price change by a typed or scanned barcode. The constructor starts loadData, which fills
 * historyList. btn_listopen_Clicked then fills priceSubList, the state shared by the quantity
 * buttons, refreshlst and btn_prnt_Clicked. The barcode path runs from the entry or the scanner
 * into getIteminfo, which starts load_item_image.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelescopeMobile;
using TelescopeMobile.services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZXing.Net.Mobile.Forms;
using TelescopeMobile.Models;
using TelescopeMobile.Models.service;
using Xamarin.Essentials;
using CsvHelper;

namespace TelescopeMobile.views.price
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class priceHistory : ContentPage
    {
       /// <summary>
       /// Holds the items of the batch opened most recently. The quantity buttons edit its entries
       /// in place and printing reads it, so it stays empty until a batch is opened.
       /// </summary>
       private List<prntQty> priceSubList = new List<prntQty>();
        public priceHistory()
        {
            InitializeComponent();
            // loadData is async void, so the constructor returns before the list arrives. The
            // activity indicator stays visible until the list is bound.
            loadData();           
        }
        private async void loadData()
        {
            activity_indic.IsRunning = true;
            activity_indic.IsVisible = true;
            string jsonResult = await new GetService().startGet("0", "priceRecall/priceHistoryList", null);
            List<priceHistoryObject> result = JsonConvert.DeserializeObject<List<priceHistoryObject>>(jsonResult);
            foreach(var x in result)
            {
                // A batch is flagged new only when its integer updateDate is strictly greater than
                // the value dateToint(-5) returns. An equal value counts as not new.
                if (x.updateDate > new dateToInt().dateToint(-5))
                {
                    x.newOrNot = true;
                }
                else
                {
                    x.newOrNot = false;
                }
            }
            // Binding happens after every flag is set, so the list's rows see the final values.
            historyList.ItemsSource = result;            
            frame_history.IsVisible = true;
            activity_indic.IsRunning = false;
            activity_indic.IsVisible = false;

        }

        private async void btn_qty_increase_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var selected_fromList = (prntQty)btn.BindingContext;
            // The tapped row is matched to priceSubList by rms, and the first entry with that rms
            // gets the change.
            priceSubList.Find(i => i.rms == selected_fromList.rms).printQty += 1;
            await refreshlst();
        }

        private async void btn_qty_decrease_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var selected_fromList = (prntQty)btn.BindingContext;
            // The count never goes below zero. A count of 1 becomes 0, and another tap leaves it
            // at 0.
            if(priceSubList.Find(i => i.rms == selected_fromList.rms).printQty < 1)
            {
                priceSubList.Find(i => i.rms == selected_fromList.rms).printQty = 0;
            }
            else
            {
                priceSubList.Find(i => i.rms == selected_fromList.rms).printQty -= 1;
            }
            await refreshlst();
        }
        async Task<bool> refreshlst()
        {
            PriceList.IsEnabled = false;
            // Assigning the same list again would not count as a change, so clearing ItemsSource
            // first makes the rows rebind and show the new counts.
            PriceList.ItemsSource = null;
            PriceList.ItemsSource = priceSubList;
            PriceList.IsEnabled = true;
            return true;
        }
        private async void btn_listopen_Clicked(object sender, EventArgs e)
        {
            frame_history.IsVisible = false;
            activity_indic.IsRunning = true;
            activity_indic.IsVisible = true;
            var btn = (Button)sender;
            var selectedItem = (priceHistoryObject)btn.BindingContext;
            // The tapped batch's pricecode is sent as the code for the request that returns that
            // batch's items.
            string _code = selectedItem.pricecode.ToString();
            string jsonResult = await new GetService().startGet(_code, "priceRecall/priceLst/", null);
            // This replaces priceSubList as a whole, so counts set on a batch opened earlier are
            // lost.
            priceSubList = JsonConvert.DeserializeObject<List<prntQty>>(jsonResult);           
            PriceList.ItemsSource = null;
            PriceList.ItemsSource = priceSubList;
            PriceList.IsVisible = true;
            btn_prnt.IsVisible = true;
            activity_indic.IsRunning = false;
            activity_indic.IsVisible = false;
        }


        private async void btn_prnt_Clicked(object sender, EventArgs e)
        {
            if(priceSubList.Count == 0)
            {
                return;
            }

            string urilist = null;
            // Items with a count of zero are skipped. Every other rms is added once for each label
            // requested.
            foreach(var a in priceSubList.Where(a => a.printQty > 0).ToList())
            {
                for(int i = 0; i < a.printQty; i++)
                {
                    urilist += "," + a.rms.ToString();
                }
            }
            // urilist starts with a comma and gains ",<rms>" once per label, so two labels of item
            // 1234 give ",1234,1234". With no label to print it stays null and opens no page.
            if(!string.IsNullOrWhiteSpace(urilist))
            {
                await Browser.OpenAsync("https://pricetags.example/print/pricetag?priceItems=" + urilist);
            }            
        }
        private async void getIteminfo(string itemBcode)
        {
            activity_Ind.IsVisible = true;
            activity_Ind.IsRunning = true;
            try
            {
                // A non-blank response is parsed as one priceUpdateHistory, and a blank one hides
                // the details. A network or parse exception shows the same alert but leaves the
                // details panel as it was.
                string result = await new GetService().startGet(itemBcode, "priceRecall/searchforPriceUpdate/", null);
                if(!string.IsNullOrWhiteSpace(result))
                {
                    stack_detailes.IsVisible = true;
                    priceUpdateHistory priceItem = JsonConvert.DeserializeObject<priceUpdateHistory>(result);
                    {
                        txt_itemname.Text = priceItem.name_en + "\n" + priceItem.name_ar;
                        txt_itembcode.Text = priceItem.barcode;
                        txt_Oldprice.Text = "Old price " + priceItem.oldPrice.ToString();
                        txt_Newprice.Text = "New price " + priceItem.newPrice.ToString();
                        txt_taskDate.Text = "Task Date " + priceItem.updateDate.ToString();
                        // load_item_image is not awaited, so the text fields are filled before the
                        // image arrives.
                        load_item_image(priceItem.rms, priceItem.name_en);
                    }
                }
                else
                {
                    stack_detailes.IsVisible = false;
                    await DisplayAlert("", "item not available", "Ok");
                }                             
            }
            catch
            {
                await DisplayAlert("", "item not available", "Ok");
            }
            // The indicator is hidden after success or failure, because the catch handles every
            // exception.
            activity_Ind.IsVisible = false;
            activity_Ind.IsRunning = false;
        }
        private async void load_item_image(int itemRMS, string _itemName)
        {
            // The old image is cleared first, so a failed lookup does not leave the previous
            // item's picture showing.
            img_item.Source = null;
            try
            {
                string result = await new GetService().startGet(itemRMS.ToString(), "itemlookup/_scrapImgSingle/", null);
                // Only a null result is skipped here. A result that is not a valid URI throws in
                // the Uri constructor, and the catch leaves no image.
                if(result != null)
                {
                    img_item.Source = ImageSource.FromUri(new Uri(result));
                    img_item.IsVisible = true;
                }

            }
            catch
            {
                return;
            }
        }

        private async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // Text typed in the entry is looked up instead of opening the scanner, and the entry
            // is cleared afterwards.
            if(!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {               
                getIteminfo(txt_itembarcodeEntry.Text);
                txt_itembarcodeEntry.Text = null;
                return;
            }
            var scanPage = new ZXingScannerPage();
            await Navigation.PushAsync(scanPage);
            // The handler turns scanning off at the first result and posts the navigation and UI
            // updates to the main thread.
            scanPage.OnScanResult += (result) => {
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(async () => {
                    await Navigation.PopAsync();
                    // This shows the raw trimmed scan, but the lookup uses itembcode from the code
                    // below, so the text shown can differ from the code that is searched.
                    txt_itembcode.Text = result.Text.Trim();                   

                    string itembcode = null;
                    try
                    {
                        // The length check uses the untrimmed text. For example, the 19-character
                        // scan 0012345678901234567 takes 16 characters, 0123456789012345, which
                        // becomes 123456789012345.
                        if(result.Text.Length > 15)
                        {
                            // For scans longer than 15 characters, characters 1 to 16 are read
                            // as a whole number, and ToString then drops leading zeros.
                            itembcode = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                        }
                        else
                        {
                            itembcode = result.Text;
                        }
                    }
                    catch
                    {
                        // A long scan that is not numeric makes Convert.ToInt64 throw, so an empty
                        // string is sent to getIteminfo.
                        itembcode = "";
                    }
                    getIteminfo(itembcode);
                });
            };
          
        }

        private void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {
            // Unlike the scan button, this lookup leaves the entry text in place.
            getIteminfo(txt_itembarcodeEntry.Text);
        }


        /// <summary>
        /// Target type for the batch list. newOrNot is overwritten by loadData after parsing.
        /// </summary>
        private class priceHistoryObject
        {
            public int pricecode { get; set; }
            public int updateDate { get; set; }
            public bool newOrNot { get; set; }

        }
        /// <summary>
        /// Adds a label count to the fields of priceUpdateHistory. The count starts at 0 unless the
        /// response sets printQty.
        /// </summary>
        private class prntQty : priceUpdateHistory
        {
            public int printQty { get; set; }

        }

    }

}
