/*
 * A Xamarin.Forms page that records items and their expiry month and year into an archive. A
 * barcode is either typed or scanned, and getIteminfo looks it up through GetService. The lookup
 * fills the name and barcode boxes and the category picker, checks for a recall, and loads
 * _tmpSingleItem. fill_expBox can read the expiry from barcodes of 15 or more characters.
 * btnAdd_Clicked completes that record from the pickers and may add a copy under store code 999.
 * It then posts the list to the archive and, if btnStandData_Clicked has loaded a stand into
 * shelf_data, also posts the item's location on that stand.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using TelescopeMobile.Models.service;
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;

namespace TelescopeMobile.views.expArchive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class neoArchive : ContentPage
    {
        /// <summary>
        /// Holds the records for one Add press. It is replaced by a new list after each post rather
        /// than cleared, so a post still running keeps its own list.
        /// </summary>
        List<Models.stores_archive> _tmpList = new List<Models.stores_archive>();
        /// <summary>
        /// Filled by getIteminfo and completed by btnAdd_Clicked, which then swaps in a fresh
        /// object so the next lookup cannot change a record already queued.
        /// </summary>
        Models.stores_archive _tmpSingleItem = new Models.stores_archive();

        List<Models.item_data> listResult = new List<Models.item_data>();
        /// <summary>
        /// Set by a successful stand lookup and set to null when that lookup fails. When it is not
        /// null, each added item is also saved to this stand.
        /// </summary>
        Models.shelfes_data shelf_data;

        public neoArchive()
        {
            InitializeComponent();
            fill_picker();

            txt_itembarcodeEntry.Focus();
        }

        /// <summary>
        /// Index 0 of both pickers is a blank entry, so SelectedIndex 0 means "nothing chosen" for
        /// the Add check. Months sit at indexes 1 to 12, so each index equals its month number,
        /// which fill_expBox relies on.
        /// </summary>
        private void fill_picker()
        {
            pickerMM.Items.Add("");
            pickerYY.Items.Add("");
            for (int x = 1; x < 10; x++)
            {
                // Zero padding keeps every month two characters long, so year text plus month text
                // always forms a six-digit YYYYMM value in btnAdd_Clicked.
                pickerMM.Items.Add("0" + x.ToString());
            }
            pickerMM.Items.Add("10");
            pickerMM.Items.Add("11");
            pickerMM.Items.Add("12");
            var currentYear = DateTime.Now.Year - 2;
            // The loop runs from two years before the current year through six years after it,
            // which gives nine year entries.
            while (currentYear < DateTime.Now.Year + 7)
            {
                pickerYY.Items.Add(currentYear.ToString());
                currentYear += 1;
            }
        }

        private void clear_box()
        {
            txt_itembarcodeEntry.Text = null;
            txt_itembcode.Text = null;
            txt_itemname.Text = null;
            pickerYY.SelectedIndex = 0;
            pickerMM.SelectedIndex = 0;
            pickerCat.SelectedIndex = 0;
            txt_recallalert.IsVisible = false;
            this.frame_itemdata.BackgroundColor = Color.White;
            txt_itembarcodeEntry.Focus();
            img_item.Source = null;
        }

        /// <summary>
        /// Started without await by its callers, so they carry on while the lookup runs. A null
        /// barcode only resets the form.
        /// </summary>
        private async void getIteminfo(string itemBcode)
        {
            try
            {
                if (itemBcode == null)
                {
                    clear_box();
                    return;
                }

                // Runs before the lookup so an expiry encoded in a long barcode is shown even if
                // the lookup then fails.
                fill_expBox(itemBcode);

                // Barcodes longer than 15 characters are preset to category index 3, the same
                // index the switch below uses for "Medicine".
                if (itemBcode.Length > 15) { pickerCat.SelectedIndex = 3; }

                var itemData = await new GetService().startGet(itemBcode, "itemlookup/srch/");
                // An empty or whitespace reply is treated as an unknown item. Any exception in
                // parsing or filling the fields leads to the same alert and reset in the catch
                // block.
                if (!string.IsNullOrWhiteSpace(itemData))
                {
                    var _itemData = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.item_data>(itemData);
                    string en_name;
                    // A missing English name becomes empty so the name box shows a blank first
                    // line above the Arabic name.
                    if (_itemData.eng_name == null) { en_name = ""; } else { en_name = _itemData.eng_name; }

                    txt_itemname.Text = en_name + "\n" + _itemData.ar_name;
                    txt_itembcode.Text = _itemData.Nat_barcode.ToString();

                    load_item_image(_itemData.rms_code, _itemData.eng_name);
                    _tmpSingleItem.RMS = _itemData.rms_code;
                    _tmpSingleItem.item_name_ar = _itemData.ar_name;
                    _tmpSingleItem.item_name_en = _itemData.eng_name;
                    _tmpSingleItem.GTINorBarcode = Convert.ToDouble(_itemData.Nat_barcode);
                    _tmpSingleItem.store_code = BaseUri.st_code;

                    // Add is enabled only after a lookup succeeds and is disabled again after each
                    // add.
                    btnAdd.IsEnabled = true;
                    // Maps the detected category to a picker index from 1 to 5. A string not
                    // listed here leaves the index as it was before the switch.
                    switch (new detectCategory().categorytypeOf(new extract_en_name().return_eng_name(_itemData.ar_name, _itemData.eng_name)))
                    {
                        case "Beauty":
                            pickerCat.SelectedIndex = 1;
                            break;

                        case "FMCG":
                            pickerCat.SelectedIndex = 2;
                            break;

                        case "Medicine":
                            pickerCat.SelectedIndex = 3;
                            break;

                        case "Mom And Baby":
                            pickerCat.SelectedIndex = 4;
                            break;

                        case "Wellness":
                            pickerCat.SelectedIndex = 5;
                            break;

                        case null:
                            pickerCat.SelectedIndex = 0;
                            break;
                    }

                    // If no category was resolved, a long barcode falls back to index 3.
                    if (pickerCat.SelectedIndex == 0)
                    {
                        if (itemBcode.Length > 15)
                            pickerCat.SelectedIndex = 3;
                    }

                    // Not awaited, so the recall banner can appear after the rest of the form has
                    // been filled.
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

        private async void recal_detector(string itemBarcode)
        {
            var client = new GetService();
            var recalData = await client.startGet(itemBarcode, "priceRecall/recallList/");
            // A null reply skips parsing, and the null-conditional check below then hides the
            // banner.
            var recallInfo = recalData == null ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.recall_model>>(recalData);
            if (recallInfo?.Count > 0)
            {
                // Only the reason from the first recall entry is shown.
                txt_recallalert.Text = "Recall Alarm for : " + recallInfo[0].recall_reason;
                txt_recallalert.IsVisible = true;
            }
            else { txt_recallalert.IsVisible = false; }
        }

        private void btnClear_Clicked(object sender, EventArgs e)
        {
            clear_box();
        }

        private async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // Typed text is looked up directly, and the scanner opens only when the box is empty.
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                getIteminfo(txt_itembarcodeEntry.Text);//if item is written in the entry
                fill_expBox(txt_itembarcodeEntry.Text);
                txt_itembarcodeEntry.Text = null;
            }
            else
            {
                // The result handler is attached after the page is pushed.
                var scanPage = new ZXing.Net.Mobile.Forms.ZXingScannerPage();
                await Navigation.PushAsync(scanPage);

                scanPage.OnScanResult += (result) =>
                {
                    // Scanning stops at the first result so later frames do not raise the handler
                    // again.
                    scanPage.IsScanning = false;
                    // Navigation and control updates are done through the main thread.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync();
                        this.txt_itembcode.Text = result.Text.Trim();

                        string itemCode;
                        try
                        {
                            // For long scans up to 16 characters after the first are read as a
                            // whole number, which also drops leading zeros, and that value is used for
                            // the lookup; the full scanned text still fills the expiry pickers.
                            if (result.Text.Length > 15)
                            {
                                itemCode = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                                fill_expBox(result.Text);
                            }
                            else
                            {
                                itemCode = result.Text;
                            }
                        }
                        catch { itemCode = ""; }
                        getIteminfo(itemCode);
                    });
                };
            }
        }

        private async void btnAdd_Clicked(object sender, EventArgs e)
        {
            // Requires a looked-up name and a real selection in all three pickers, since index 0
            // is the blank entry.
            if (!string.IsNullOrWhiteSpace(txt_itemname.Text) && pickerMM.SelectedIndex > 0 && pickerYY.SelectedIndex > 0 && pickerCat.SelectedIndex > 0)
            {
                // Joins the four-digit year and the two-digit month into a YYYYMM integer. For
                // example, year Y with month "03" gives Y×100+3.
                _tmpSingleItem.expDate = Convert.ToInt32(pickerYY.SelectedItem.ToString() + pickerMM.SelectedItem.ToString());
                _tmpSingleItem.CatName = pickerCat.SelectedItem.ToString();
                _tmpList.Add(_tmpSingleItem);

                if (shelf_data != null)
                {
                    // Safe to call before _tmpSingleItem is replaced, because saveLocation copies
                    // every field it needs before its first await.
                    saveLocation(_tmpSingleItem, shelf_data.shelf_barcode);
                }

                //this item if to be added in opex past new store code 999
                if (check_OpxAdd.IsChecked)
                {
                    var _itemExpDate = _tmpSingleItem.expDate;
                    var _opExdate = new dateToInt().dateToint(60);

                    string phCode = BaseUri.ph_code.ToString();
                    // Compares the expiry with the first six digits of the dateToint(60) result,
                    // read as a YYYYMM cutoff. The copy is allowed only when ph_code has at most
                    // five digits. If the check fails, only the alert is shown and the original
                    // record is still posted.
                    if (_itemExpDate <= Convert.ToInt32(_opExdate.ToString().Substring(0, 6)) && phCode.Length <= 5)
                    {
                        Models.stores_archive _opexItem = new Models.stores_archive();
                        _opexItem.item_name_en = _tmpSingleItem.item_name_en;
                        _opexItem.item_name_ar = _tmpSingleItem.item_name_ar;
                        _opexItem.RMS = _tmpSingleItem.RMS;
                        _opexItem.GTINorBarcode = _tmpSingleItem.GTINorBarcode;
                        _opexItem.expDate = _tmpSingleItem.expDate;
                        _opexItem.CatName = _tmpSingleItem.CatName;
                        // The copy differs from the original only in its store code, and both
                        // records go out in the same post.
                        _opexItem.store_code = 999;
                        _tmpList.Add(_opexItem);
                    }
                    else
                    {
                        await DisplayAlert(null, "sorry , this item can't be add as opex item", "Ok");
                    }
                }

                //restart item temp
                _tmpSingleItem = new Models.stores_archive();
                btnAdd.IsEnabled = false;
                // Not awaited, so the list is replaced next instead of cleared, leaving the list
                // being posted untouched.
                addToArchive(_tmpList);//add item to archive
                _tmpList = new List<Models.stores_archive>();
                clear_box();
            }
        }

        private void fill_expBox(string bCode)
        {
            // Codes shorter than 15 characters carry no expiry and are skipped. Note that
            // getIteminfo uses "longer than 15" for its category preset, so a code of exactly 15
            // characters reaches this parse but not that preset.
            if (bCode.Length < 15)
            {
                return;
            }
            try
            {
                var exp = new retrieveExpdate()._gtinExpdate(bCode);
                // A zero month or year means no expiry was found, and the pickers keep their
                // current values.
                if (exp.MMonth > 0 && exp.YYear > 0)
                {
                    // The year is chosen by its text, while the month is chosen by index because
                    // index n holds month n.
                    pickerYY.SelectedItem = exp.YYear.ToString();
                    pickerMM.SelectedIndex = exp.MMonth;
                }
            }
            catch
            {
            }
        }

        private async void addToArchive(List<Models.stores_archive> archivedItems)
        {
            try
            {
                var client = new PostService<List<Models.stores_archive>>();
                // A false result means the server did not accept the records.
                if (!await client.startPost(archivedItems, "archive/savetoarchive/"))
                {
                    await DisplayAlert(null, "failed to save item , plz close app and try again", "Ok");
                }
            }
            catch (Exception ex)
            {
                // Exception details are shown only for ph_code 11656; a failed post is told to
                // everyone above, since PostService reports failures as false.
                if (BaseUri.ph_code == 11656)
                {
                    await DisplayAlert(null, ex.ToString(), "ok");
                }
            }
        }

        private void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {
            // An empty entry passes null, which only resets the form.
            getIteminfo(txt_itembarcodeEntry.Text);
        }

        //continue for archiving item and store item to specific shelf/stand
        private async void btnStandData_Clicked(object sender, EventArgs e)
        {
            // The results stack is hidden and the spinner shown until the lookup finishes. If the
            // stand code is empty, both steps are simply undone at the end and shelf_data keeps
            // whatever value it had.
            stk_lst.IsVisible = false;
            activity_lst.IsVisible = true;
            activity_lst.IsRunning = true;

            if (!string.IsNullOrWhiteSpace(txt_standcode.Text))
            {
                // The stand code must begin with this store's four-character code. The query key
                // then puts the store code in front again, so store code 1234 with stand
                // "12345678" is sent as "123412345678".
                if (txt_standcode.Text.Length >= 4 && txt_standcode.Text.Substring(0, 4) == BaseUri.st_code.ToString())
                {
                    //get the shelf status
                    var shelfData = await new GetService().startGet(BaseUri.st_code.ToString() + txt_standcode.Text, "shelfCom/getShelfStatue/");

                    if (!string.IsNullOrWhiteSpace(shelfData))
                    {
                        //bind items data in a list to the list
                        shelf_data = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.shelfes_data>(shelfData);

                        // Fetches the items already on the stand. An empty reply leaves the list
                        // as it was.
                        var exp_items = await new GetService().startGet(BaseUri.st_code.ToString() + txt_standcode.Text, "shelfCom/shelfcode/");//retrive items in stands

                        if (!string.IsNullOrWhiteSpace(exp_items))
                        {
                            var storeItem = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.store_items>>(exp_items);
                            List_standitems.ItemsSource = storeItem;
                            List_standitems.IsVisible = true;
                            // Sizes the list at 50 units per row so every row is shown without
                            // scrolling.
                            List_standitems.HeightRequest = storeItem.Count * 50;
                        }

                        //retrieve category
                        txt_catype.Text = new db.Service.catName().get_CatName(shelf_data.category);

                        //update date
                        txt_updateDate.Text = "Last update: " + shelf_data.update_date.ToString();

                        //stand label
                        txt_shelfcodeLabel.Text = txt_standcode.Text;

                        //set barcode
                        barcode_view.BarcodeValue = txt_standcode.Text;
                        //show stack
                        stk_lst.IsVisible = true;

                        // The stand's update_date is compared with the value returned by
                        // dateToint(-60). If it is older, the user is told to recheck the stand,
                        // but the stand stays loaded and items can still be assigned to it.
                        if (shelf_data.update_date < new dateToInt().dateToint(-60))
                        {
                            await DisplayAlert(null, "this stand exceed more than 2 months without check , plz go to stand scan icon to make update", "Ok");
                        }
                    }
                    else
                    {
                        shelf_data = null;
                        await DisplayAlert(null, "Sorry , there is no Qr-Code for this stand , plz goto main screen and select print Qr-code icon", "Ok");
                    }
                }
                else
                {
                    shelf_data = null;
                    await DisplayAlert(null, "sorry , this stand code not belong to this store", "Ok");
                }
            }
            activity_lst.IsVisible = false;
            activity_lst.IsRunning = false;
        }

        private async void load_item_image(int itemRMS, string _itemName)
        {
            // Images are fetched only when the _showImages setting is on.
            if (!BaseUri._showImages)
            {
                return;
            }

            try
            {
                // The reply text is used directly as the image URI. A malformed URI or a failed
                // request is swallowed by the catch block.
                var image_rsl = await new GetService().startGet(itemRMS.ToString(), "itemlookup/_scrapImgSingle/");
                if (image_rsl != null)
                {
                    var _imageSrc = ImageSource.FromUri(new Uri(image_rsl));
                    img_item.Source = _imageSrc;
                    img_item.IsVisible = true;
                }
            }
            catch
            {
            }
        }

        //save location
        private async void saveLocation(Models.stores_archive _item, int _standCode)
        {
            // Builds the shelf record from the archived item plus this store's code and the
            // stand's barcode.
            var _newItem = new Models.store_items();
            _newItem.shelf_barcode = _standCode;
            _newItem.storeCode = BaseUri.st_code;
            _newItem.item_name_ar = _item.item_name_ar;
            _newItem.item_name_en = _item.item_name_en;
            _newItem.RMS = _item.RMS;
            _newItem.GTINorBarcode = _item.GTINorBarcode;
            _newItem.exp_date = _item.expDate;
            // The date the item was added comes from dateToint(0).
            _newItem.addn_date = new dateToInt().dateToint(0);
            var post_rst = await new PostService<Models.store_items>().startPost(_newItem, "shelfCom/neoShelfitms/");
            if (!post_rst)
            {
                await DisplayAlert(null, "Failed to save item location , plz review stand code and try again", "Ok");
            }
        }
    }
}
