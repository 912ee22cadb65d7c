/*
 * Loads a stand (shelf) by barcode, typed or scanned with the camera, and shows its recorded
 * items, its history and its category and last update date. getData is the common loader: it asks
 * the server for the stand's status, offers to re-create a stand that returns nothing, then fills
 * stand_items, _oldList and _shelf_basic_data and reveals the result controls. The remove and
 * start-update buttons post a deletion for the stand shown in txt_shelfcodeLabel. Start update
 * then opens additemtoshelf with either an empty stand or the current items carried over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TelescopeMobile.Models;
using TelescopeMobile.Models.service;
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Forms = Xamarin.Forms;

namespace TelescopeMobile.views.shelf
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class updateShelf : ContentPage
    {
        #region constractor and controll event
        /// <summary>
        /// Items currently recorded on the stand, from the shelfData response; empty when that
        /// response is blank and after a removal. Start update uses it to choose between
        /// delete, confirm, or carry the items over.
        /// </summary>
        List<standData> stand_items = new List<standData>();
        /// <summary>
        /// History shown by the "Old stand History" button; empty when the history request
        /// returns blank.
        /// </summary>
        List<standData> _oldList = new List<standData>();
        /// <summary>
        /// Status of the last stand loaded, parsed from the getShelfStatue response; its category
        /// and update date fill the header labels.
        /// </summary>
        shelfes_data _shelf_basic_data = new shelfes_data();


        #region constractor , read qrcode and get shelf result
        public updateShelf(string shelfbcode = null)
        {
            InitializeComponent();
            txt_shelfbarcode.Text = shelfbcode;

            // A page opened without a code waits for the user to type or scan one.
            if(shelfbcode != null)
            {
                
                getData(txt_shelfbarcode.Text);
                
            }
            txt_shelfbarcode.Focus();
        }


        private async void btn_shelfscan_Clicked(object sender, EventArgs e)
        {
            // Text already in the entry is loaded directly and the camera is skipped.
            if (!String.IsNullOrWhiteSpace(txt_shelfbarcode.Text))
            {
               

                getData(txt_shelfbarcode.Text);
                return;
            }
            var scanPage = new ZXingScannerPage();
            await Navigation.PushAsync(scanPage);

            // The handler is attached after the scanner page is pushed. Setting IsScanning to
            // false stops further results from re-entering it for the same scan.
            scanPage.OnScanResult += (result) =>
            {
                scanPage.IsScanning = false;

                // Popping the scanner and loading the stand touch navigation and controls, so they
                // are run on the UI thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                    getData(result.Text);
                    
                });
            };
        }
        #endregion

        private async System.Threading.Tasks.Task getData(String shelfcode)
        {
            act_indicator.IsRunning = true;
            act_indicator.IsVisible = true;
            string result;
            while (true)
            {
                // The request key is st_code and the barcode joined by a comma. A non-blank reply
                // is the stand's status JSON, parsed further down, and ends the loop.
                result = await new TelescopeMobile.services.GetService().startGet(TelescopeMobile.services.BaseUri.st_code + "," + shelfcode, "shelfCom/getShelfStatue/");

                if (!String.IsNullOrWhiteSpace(result))
                {
                    break;
                }

                int standStore;
                // The first four characters must parse to this store's st_code. For example, with
                // st_code 1234, "1234xyz" passes, while "99" or "abcd..." are rejected.
                if (shelfcode.Length < 4 || !int.TryParse(shelfcode.Substring(0, 4), out standStore) || standStore != TelescopeMobile.services.BaseUri.st_code)
                {
                    act_indicator.IsRunning = false;
                    act_indicator.IsVisible = false;
                    await DisplayAlert(null, "This stand barcode not belong to this store ", "ok");
                    return;
                }

                // A blank status for a barcode of this store means the stand is unavailable, and
                // the user may ask the server to re-create it.
                bool re_use_stand  = await DisplayAlert(null, "This stand barcode not available as a result of not using for a long time\n are you sure you want to re-use it ? ", "Yes","Cancel");
                if (re_use_stand)
                {
                    TelescopeMobile.services.PostService<string> post_service = new TelescopeMobile.services.PostService<string>();
                    var recreated = await post_service.startPost(TelescopeMobile.services.BaseUri.st_code.ToString() + shelfcode, "shelfCom/recreateShelf/" + TelescopeMobile.services.BaseUri.st_code.ToString() + shelfcode);

                    // After a successful re-create the loop asks for the status again. The loop
                    // repeats only while re-creation succeeds and the status is still blank.
                    if (recreated) continue;
                    
                }
                // On cancel or a failed re-create the spinner stops and nothing on the page
                // changes.
                act_indicator.IsRunning = false;
                act_indicator.IsVisible = false;
                return;
            }

            // Items come from a second request with the same key. A blank reply gives an empty
            // list, so stand_items is never null after a load.
            string itemsJson = await new TelescopeMobile.services.GetService().startGet(TelescopeMobile.services.BaseUri.st_code + "," + shelfcode, "shelfCom/shelfData/");
            txt_note.IsVisible = false;
            if (!string.IsNullOrWhiteSpace(itemsJson))
            {
                stand_items = JsonConvert.DeserializeObject<List<standData>>(itemsJson);
                List_itemsgrid.ItemsSource = stand_items;
            }
            else
            {
                stand_items = new List<standData>();
                List_itemsgrid.ItemsSource = stand_items;
            }

            // Not awaited, so _oldList may still hold the previous stand's history for a short
            // time after this method returns.
            readStandHistory(shelfcode);

            btn_strtupdate.IsVisible = true;

            // The category code is turned into a display name. That name is later passed to
            // additemtoshelf together with the stand code.
            _shelf_basic_data = JsonConvert.DeserializeObject<shelfes_data>(result);
            txt_catype.Text = new db.Service.catName().get_CatName(_shelf_basic_data.category);
            txt_updateDate.Text = "Last update : " + _shelf_basic_data.update_date;
            txt_shelfcodeLabel.Text = shelfcode;
            txt_shelfbarcode.Text = shelfcode;
            frame_buttons.IsVisible = true;
            labelframe.IsVisible = true;
            List_itemsgrid.IsVisible = true;
            // Once a stand is shown, the manual entry area is hidden.
            stack_manual.IsVisible = false;
            act_indicator.IsRunning = false;
            act_indicator.IsVisible = false;
        }
        /// <summary>
        /// Uses the barcode alone as the key, with no store prefix, unlike the other requests.
        /// </summary>
        private async void readStandHistory(String standCode)
        {
            string result = await new TelescopeMobile.services.GetService().startGet(standCode, "shelfCom/standOldrecords/");

            if (!string.IsNullOrWhiteSpace(result))
            {
                _oldList = JsonConvert.DeserializeObject<List<standData>>(result);
            }
            else
            {
                _oldList = new List<standData>();
            }
        }

        private async void btn_remove_Clicked(object sender, EventArgs e)
        {
            bool _ans = await DisplayAlert("", "Be careful , this stand data will be removed , are you sure to continue ?", "Yes", "Cancel");
            if (_ans)
            {

                TelescopeMobile.services.PostService<string> post_service = new TelescopeMobile.services.PostService<string>();
                // Deletes by the label's code, which is the stand last loaded, not by whatever is
                // typed in the entry now.
                var del_result = await post_service.startPost(TelescopeMobile.services.BaseUri.st_code.ToString() + "," + txt_shelfcodeLabel.Text, "shelfCom/shelftodel/");
                if (del_result)
                {
                    await DisplayAlert(null, "All item are removed successfully", "Ok");
                   
                    stand_items = new List<standData> { };

                    // Reloads the page in the background without awaiting it. The visibility
                    // changes that follow run right away, and the reload shows the frame and
                    // list again once the stand has loaded.
                    getData(txt_shelfbarcode.Text);
                }
                else
                {
                    await DisplayAlert(null, "Failed to update stand", "Ok");

                }
                // Runs whether or not the delete succeeded. After a success the background reload
                // makes both controls visible again.
                labelframe.IsVisible = false;
                List_itemsgrid.IsVisible = false;
            }
        }

        private async void btn_standPortal_Clicked(object sender, EventArgs e)
        {
            // Opens the web page in the browser the system prefers.
            await Browser.OpenAsync("https://stand-portal.example/", BrowserLaunchMode.SystemPreferred);

        }
        
        private void txt_shelfbarcode_Completed(object sender, EventArgs e)
        {
            // Only null is checked, so an empty or blank entry is still sent to getData.
            if (txt_shelfbarcode.Text != null)
            {

                getData(txt_shelfbarcode.Text);
            }
        }

        #endregion

        /// <summary>
        /// Reloads the stand in the entry first, so the checks below see its items; a stand that
        /// did not load leaves the label on another stand, and nothing is done.
        /// </summary>
        private async void btn_strtupdate_Clicked(object sender, EventArgs e)
        {
            if(txt_shelfbarcode.Text != null)
            {
                
                // Awaited here, unlike the other calls, so the label and stand_items reflect this
                // barcode before the checks below.
                await getData(txt_shelfbarcode.Text);
            }
            // && binds tighter than ||, so this returns when the label is blank, or when the entry
            // has text that differs from the label. For example, entry "1234A" with label "1234B"
            // left by an earlier stand means the new load failed, so it stops.
            if (String.IsNullOrWhiteSpace(txt_shelfcodeLabel.Text) || txt_shelfbarcode.Text != null && txt_shelfcodeLabel.Text != txt_shelfbarcode.Text)
            {
                return;
            }


            // An empty stand is deleted without asking, clearing the server record, and the add
            // page opens with no items.
            if (stand_items.Count == 0)
            {
             
                    var del_result = await new TelescopeMobile.services.PostService<string>().startPost(TelescopeMobile.services.BaseUri.st_code.ToString() + "," + txt_shelfcodeLabel.Text, "shelfCom/shelftodel/");
                    if (del_result)
                    {
                        await Navigation.PushAsync(new additemtoshelf(txt_shelfcodeLabel.Text,txt_catype.Text));
                    }
                    else
                    {
                        await DisplayAlert(null, "Failed to update stand", "Ok");
                    }

            }
            else
            if (stand_items.First().addn_date < new dateToInt().dateToint(-45))
            {
                bool _ans = await DisplayAlert("", "Be careful , Update stand will clear the current recorded items , are you sure to continue ?\nتحذير ، تحديث الاستاند سيؤدي لحذف الاصناف المسجلة سابقا ، هل تريد الاستمرار ؟", "Yes", "Cancel");
                if (_ans)
                {
                    var del_result = await new TelescopeMobile.services.PostService<string>().startPost(TelescopeMobile.services.BaseUri.st_code.ToString() + "," + txt_shelfcodeLabel.Text, "shelfCom/shelftodel/");
                    if (del_result)
                    {
                        await Navigation.PushAsync(new additemtoshelf(txt_shelfcodeLabel.Text, txt_catype.Text));

                    }
                    else
                    {
                        await DisplayAlert(null, "Failed to update stand", "Ok");

                    }
                }
            }
            else
            {
                // Each standData is copied field by field into a store_items, the type
                // additemtoshelf takes, so the current items open on the add page without deleting
                // the stand first.
                List<TelescopeMobile.Models.store_items> itms = stand_items.Select(_item => new TelescopeMobile.Models.store_items { Id = _item.Id, item_name_ar = _item.item_name_ar, item_name_en = _item.item_name_en, RMS = _item.RMS, GTINorBarcode = _item.GTINorBarcode, shelf_barcode = _item.shelf_barcode, storeCode = _item.storeCode, exp_date = _item.exp_date, addn_date = _item.addn_date,
                    item_img = _item.item_img, colorItem = _item.colorItem

                }).ToList();
                await Navigation.PushAsync(new additemtoshelf(txt_shelfcodeLabel.Text, txt_catype.Text, itms));
            }

        }

        private void btn_oldItems_Clicked(object sender, EventArgs e)
        {
            // Setting ItemsSource to the same list reference raises no property change, so an
            // empty list is assigned first to make the list view rebind.
            List_itemsgrid.ItemsSource = new List<standData> { };
            List_itemsgrid.ItemsSource = _oldList;
            // Orange marks which list, history or current, is being shown.
            btn_oldItems.BackgroundColor = Color.Orange;
            btn_CurrentItems.BackgroundColor = Color.White;
        }
        private void btn_CurrentItems_Clicked(object sender, EventArgs e)
        {
            // Assigning the empty list first makes the list view rebind even when stand_items is
            // already its source.
            List_itemsgrid.ItemsSource = new List<standData> { };
            List_itemsgrid.ItemsSource = stand_items;
            btn_oldItems.BackgroundColor = Color.White;
            btn_CurrentItems.BackgroundColor = Color.Orange;
        }
    }
}
