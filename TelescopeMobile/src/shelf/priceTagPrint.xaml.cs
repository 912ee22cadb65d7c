/*
 * Drives a price-tag page: a barcode typed, submitted or scanned with the camera is looked up
 * through GetService, and the item's name, barcode, image, recall notice and price are shown.
 * Either the item is queued at once (auto-add) or it is held in _tmpItem until btnAdd is pressed;
 * both paths go through autoAddtoList, which inserts txt_qtyNo copies into _listwithimg, the list
 * view's source. Printing opens the system browser with the queued barcodes joined into a query
 * string. The price-check box turns the page into lookup only, because autoAddtoList returns early
 * while it is ticked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelescopeMobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Xamarin.Forms.Shapes;
using ZXing.Net.Mobile.Forms;
using Xamarin.Essentials;
using TelescopeMobile.services;
using Newtonsoft.Json;

namespace TelescopeMobile.views.shelf
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class priceTagPrint : ContentPage
    {
        /// <summary>
        /// Holds the last looked-up item when auto-add is off, so btnAdd can queue it later;
        /// clear_box sets it to null.
        /// </summary>
        item_data _tmpItem = new item_data();
        /// <summary>
        /// Every queued label, newest first, bound to prices_listview and read by the print
        /// handler.
        /// </summary>
        List<listWithImage> _listwithimg = new List<listWithImage>();

        public priceTagPrint()
        {
            InitializeComponent();
            // Converts pixels to device-independent units, e.g. a 1080-pixel-wide screen at
            // density 3 gives a request of 360.
            stack_main.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            stack_main.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
            ImageSource _img = ImageSource.FromResource(@"TelescopeMobile.imgs.icons.iconprntlg.png");
            btn_print.ImageSource = _img;
            btn_print.Text = null;
            txt_itembarcodeEntry.Focus();
        }

        /// <summary>
        /// Resets the lookup fields and disables btnAdd; it is called on empty input, on failed
        /// lookups and after each add.
        /// </summary>
        void clear_box()
        {
            txt_itembarcodeEntry.Text = null;
            txt_itembcode.Text = "";
            txt_itemname.Text = null;
            txt_itembarcodeEntry.Focus();
            txt_price.Text = "00.0";
            btnAdd.IsEnabled = false;
            _tmpItem = null;
            txt_itembarcodeEntry.Focus();
            img_item.Source = null;
        }

        /// <summary>
        /// Runs as async void, so callers never wait for it; any exception from the lookups or
        /// parsing ends in the catch below, which shows the same "not available" alert as an empty
        /// reply.
        /// </summary>
        async void getIteminfo(string itemBcode)
        {
            if (string.IsNullOrWhiteSpace(itemBcode))
            {
                clear_box();
                return;
            }

            string _itemContent = null;

            try
            {
                _itemContent =await new GetService().startGet(itemBcode, @"itemlookup/srch/");
                if (!string.IsNullOrWhiteSpace(_itemContent))
                {

                    item_data _item = JsonConvert.DeserializeObject<item_data>(_itemContent);
                    txt_itemname.Text = _item.eng_name + "\n" + _item.ar_name;
                    txt_itembcode.Text = _item.Nat_barcode.ToString();

                    // Fetching the image first lets it appear before the recall and price requests
                    // finish.
                    string _imageLink = await load_item_image(_item.rms_code, _item.eng_name);

                    string _recallMsg = await recal_detector(_item.rms_code.ToString());

                    // A null price means the lookup had no price, so a second service is asked for
                    // one; its reply replaces any recall message with the offer note.
                    if (_item.item_price == null)
                    {
                        _item.item_price = Convert.ToDouble(await new GetService().startGet(_item.rms_code.ToString(), @"itemlookup/_priceScrap/"));

                        _recallMsg = "This price may be inculde item offer";
                        txt_price.Text = _item.item_price.ToString();
                        // A fetched price of zero is treated as not available, and the item is
                        // neither held nor queued.
                        if (_item.item_price == 0.0)
                        {
                            await DisplayAlert("", "item not available", "Ok");
                            clear_box();
                            txt_itembarcodeEntry.Focus();
                            return;
                        }
                    }
                    else
                    {
                        double _pSale = (double)_item.item_price;
                        double _vat = (double)_item.VAT;

                        // Adds VAT as a percentage, e.g. 10 with VAT 15 gives 10 × 115 / 100 =
                        // 11.5, shown with the fixed-point "F" format as 11.50 in a two-decimal
                        // culture; the stored price is that rounded text parsed back.
                        txt_price.Text = ((_pSale * (100 + _vat)) / 100).ToString("F");
                        _item.item_price = Convert.ToDouble(((_pSale * (100 + _vat)) / 100).ToString("F"));
                    }

                    if (check_autoAdd.IsChecked)
                    {
                        autoAddtoList(_item, _imageLink, _recallMsg);
                        btnAdd.IsEnabled = false;
                    }
                    else { _tmpItem = _item; btnAdd.IsEnabled = true; }

                    btnAdd.IsEnabled = true;
                    _item = null;
                    _imageLink = null;

                }
                else
                {
                    await DisplayAlert("", "item not available", "Ok");
                    clear_box();
                    txt_itembarcodeEntry.Focus();
                }
            }
            catch
            {
                await DisplayAlert("", "item not available", "Ok");
                clear_box();
                txt_itembarcodeEntry.Focus();
            }
        }

        /// <summary>
        /// Extends item_data with the image link and recall text so one object per label can be
        /// bound to the list view.
        /// </summary>
        private class listWithImage : item_data
        {
            public string _imgurl { get; set; }
            public string _recallAlert { get; set; }
        }

        /// <summary>
        /// Returns null when images are turned off, when the service gives null, or when the
        /// request or URI fails; on success it also sets img_item as a side effect.
        /// </summary>
        async Task<string> load_item_image(int itemRMS, string _itemName)
        {
            if (!BaseUri._showImages) { return null; }
            try
            {
                string _imgurl = await new GetService().startGet(itemRMS.ToString(), @"itemlookup/_scrapImgSingle/");
                if (_imgurl != null)
                {
                    var _image = ImageSource.FromUri(new Uri(_imgurl));
                    img_item.Source = _image;
                    img_item.IsVisible = true;
                    return _imgurl;
                }
                else { return null; }
            }
            catch { return null; }
        }

        /// <summary>
        /// Does nothing in price-check mode. The size check runs before the copies are added, so a
        /// list of 107 still accepts a full quantity.
        /// </summary>
        async void autoAddtoList(item_data _itemData, string _imageLink, string _recallMsg)
        {
            if (check_price.IsChecked) { return; }

            if (_listwithimg.Count > 107) 
            {
                await DisplayAlert(null, "You reach the maximum no. to print , please print this first and then start again", "Ok");
                return; 
            }
            double _sheets = 0;
            // The quantity is read from txt_qtyNo each time; every copy is a new object inserted
            // at index 0, so the newest item appears at the top.
            for (int i = 0; i < Convert.ToInt32(txt_qtyNo.Text); i++)
            {
                listWithImage _temp = new listWithImage();
                _temp.rms_code = _itemData.rms_code;
                _temp.Gtin_barcode = _itemData.Gtin_barcode;
                _temp.Nat_barcode = _itemData.Nat_barcode;
                _temp.eng_name = _itemData.eng_name;
                _temp.ar_name = _itemData.ar_name;
                _temp.item_price = _itemData.item_price;
                _temp.VAT = _itemData.VAT;
                _temp._imgurl = _imageLink;
                _temp._recallAlert = _recallMsg;
                _listwithimg.Insert(0, _temp);
            }
            // The page count is entries divided by 18, e.g. 36 entries shows 2.00 in red and 40
            // shows 2.22 in black.
            if (_listwithimg.Count % 18 == 0)
            {
                _sheets = _listwithimg.Count / 18d;
                txt_pageNo.Text = _sheets.ToString("F");
                txt_pageNo.TextColor = Color.Red;

            }
            else
            {
                _sheets = _listwithimg.Count / 18d;
                txt_pageNo.Text = _sheets.ToString("F");
                txt_pageNo.TextColor = Color.Black;

            }
            // Setting the source to null first makes the list view rebind, since the same List
            // instance is passed again.
            prices_listview.ItemsSource = null;
            prices_listview.ItemsSource = _listwithimg;

            clear_box();
        }

        async Task<string> recal_detector(string itemCode)
        {
            if (itemCode == null) { return null; }
            string _recallAlert = null;
            string _recallJson = await new GetService().startGet(itemCode, @"priceRecall/recallList/");
            // A null reply is left as no recall; otherwise only the first recall's reason is used.
            List<recall_model> _recall = _recallJson == null ? null : JsonConvert.DeserializeObject<List<recall_model>>(_recallJson);
            if (_recall?.Count > 0)
            {
                _recallAlert = "Recall Alarm for : " + _recall[0].recall_reason;
            }
            return _recallAlert;
        }

        private async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // Typed text takes priority over the camera; the entry is emptied after its value has
            // been passed on.
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                getIteminfo(txt_itembarcodeEntry.Text);
                txt_itembarcodeEntry.Text = null;
                return;
            }

            var scanPage = new ZXingScannerPage();

            await Navigation.PushAsync(scanPage);

            // The handler is attached after the page is pushed; it stops scanning and moves to the
            // main thread before popping the page and touching controls.
            scanPage.OnScanResult += (result) =>
            {
                scanPage.IsScanning = false;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                    txt_itembcode.Text = result.Text.Trim();
                    string _itemBcode = null;
                    try
                    {
                        // A scanned code longer than 15 characters is cut to at most 16
                        // characters starting at index 1. Parsing it as a number drops leading zeros.
                        if (result.Text.Length > 15)
                        {
                            _itemBcode = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                        }
                        else { _itemBcode = result.Text; }

                    }
                    catch { _itemBcode = ""; }
                    getIteminfo(_itemBcode);
                });
            };
        }

        private void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {
            getIteminfo(txt_itembarcodeEntry.Text);
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            // txt_itembcode is only filled by a lookup or a scan, so an empty one means nothing is
            // ready to add.
            if (!string.IsNullOrWhiteSpace(txt_itembcode.Text))
            {
                autoAddtoList(_tmpItem, null, null);
                return;
            }
            btnAdd.IsEnabled = false;
        }

        void duplicateAdd(int qty, string bcode)
        {
            getIteminfo(bcode);
        }

        private void btn_increase_Clicked(object sender, EventArgs e)
        {
            txt_qtyNo.Text = (Convert.ToInt32(txt_qtyNo.Text) + 1).ToString();
            txt_itembarcodeEntry.Focus();
        }

        private void btn_decrease_Clicked(object sender, EventArgs e)
        {
            // Stops the quantity from going below 1 when it starts at 1 or more.
            if (txt_qtyNo.Text == "1") { return; }
            txt_qtyNo.Text = (Convert.ToInt32(txt_qtyNo.Text) - 1).ToString();
            txt_itembarcodeEntry.Focus();
        }

        private async void btn_print_Clicked(object sender, EventArgs e)
        {

            // Drops entries without a national barcode before anything is sent.
            _listwithimg.RemoveAll(_tmp => _tmp.Nat_barcode == null);


            try
            {
                // An empty list returns silently without opening the browser.
                if (_listwithimg.Count==0) { return; }

                string _barcodes =null;

                foreach (item_data _item in _listwithimg)
                {
                    // Only items whose rms_code has nine digits are sent; for each one the GTIN is
                    // used when it is longer than five characters, otherwise the national barcode.
                    if(_item.rms_code.ToString().Length==9)
                    {
                        if (_item.Gtin_barcode?.Length > 5) {
                            // Because the string starts as null, the result begins with a comma,
                            // e.g. two items give ",A,B".
                            _barcodes = _barcodes +"," +_item.Gtin_barcode;
                        } 
                        else { _barcodes = _barcodes + "," +_item.Nat_barcode.ToString(); }
                    }
                    
                }
                // Errors while opening the browser are swallowed with no message.
                await Browser.OpenAsync("https://labels.example/print/pricetag?priceItems="+_barcodes, BrowserLaunchMode.SystemPreferred);
            }
            catch { }
        }

        private void check_pageDetailes_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (check_pageDetailes.IsChecked)
            {
                frame_qtyDetailes.IsVisible = true;
            }
            else
            {
                frame_qtyDetailes.IsVisible = false;
            }
            txt_itembarcodeEntry.Focus();
        }

        /// <summary>
        /// In auto-add mode the item details are hidden, since each lookup is queued straight away.
        /// </summary>
        private void check_autoAdd_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (check_autoAdd.IsChecked)
            {
                stack_itemdetailes.IsVisible = false;
            }
            else
            {
                stack_itemdetailes.IsVisible = true;
            }
            txt_itembarcodeEntry.Focus();
        }

        private void check_price_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (check_price.IsChecked)
            {
                stack_itemdetailes.IsVisible = true;
                frame_qtyDetailes.IsVisible = false;
                frame_list.IsVisible = false;
                btn_print.IsVisible = false;
                // Unticking auto-add raises its handler, which shows the item details again.
                check_autoAdd.IsChecked = false;
                btnAdd.IsVisible = false;
            }
            else
            {
                stack_itemdetailes.IsVisible = true;
                frame_qtyDetailes.IsVisible = true;
                frame_list.IsVisible = true;
                btn_print.IsVisible = true;
                // If the page-details box was ticked, clearing it runs its handler, which then
                // hides frame_qtyDetailes again after the line above showed it.
                check_pageDetailes.IsChecked = false;
                btnAdd.IsVisible = true;
            }

            txt_itembarcodeEntry.Focus();
        }
    }
}
