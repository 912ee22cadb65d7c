/*
 * Shows recalled items and lets the user filter them by barcode or by name. The constructor starts
 * an async load of the recall list, which is stored newest id first in _displayList and bound to
 * the list view. A search term comes from the entry box or a camera scan, and both paths end in
 * getInfo. A numeric term is looked up as an item and matched on its rms code; any other term, or
 * any failure along the way, falls back to a name match. Filters only swap the ItemsSource, so
 * _displayList stays the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TelescopeMobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TelescopeMobile.views.recall
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class recall_history : ContentPage
    {
        /// <summary>
        /// Stays empty until fillList finishes, so a search made before then matches nothing.
        /// </summary>
        List<recall_model> _displayList = new List<recall_model>();
        public recall_history()
        {
            InitializeComponent();
            // Runs unawaited, so the constructor returns before the list arrives.
            fillList();
        }
        async void fillList()
        {

            string _result = await new services.GetService().startGet("all", "priceRecall/recallList/");
            // Sorting by descending id puts the highest id at the top.
            _displayList = JsonConvert.DeserializeObject<List<recall_model>>(_result).OrderByDescending(i => i.id).ToList();

            List_recallitems.ItemsSource = _displayList;
        }
        void txt_itembarcodeEntry_Completed(object sender, EventArgs e)
        {
            getInfo(txt_itembarcodeEntry.Text);
        }
        async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                getInfo(txt_itembarcodeEntry.Text);//search by manual barcode number
            }
            else
            {
                var scanPage = new ZXingScannerPage();
                await Navigation.PushAsync(scanPage);
                scanPage.OnScanResult += (result) =>
                {
                    // Stops further scan results so the page is popped only once.
                    scanPage.IsScanning = false;
                    // The scan callback may run off the UI thread, so page and control changes are
                    // dispatched to it.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync();
                        txt_itembarcodeEntry.Text = result.Text.Trim();

                        string _searchtext;
                        try
                        {

                            // A scanned code longer than 15 characters takes up to 16 characters
                            // after the first and reads them as a whole number, so leading zeros
                            // drop: "0000012345678901234" becomes "12345678901".
                            if (result.Text.Length > 15)
                                _searchtext = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                            else
                                _searchtext = result.Text;
                        }
                        catch
                        {
                            // An empty term fails the numeric check in getInfo, and every name
                            // contains "", so the full list is shown again.
                            _searchtext = "";
                        }

                        getInfo(_searchtext);
                    });
                };
            }
        }
        async void getInfo(string _itemsrch)
        {
            try
            {

                // Only tests the term: for example, "ABC" throws here and jumps to the name search
                // in the catch.
                Convert.ToDouble(_itemsrch);// for search by barcode or number check
                string _result = await new services.GetService().startGet(_itemsrch, "itemlookup/srch/");
                // An empty response leaves the list and the entry box unchanged.
                if (!string.IsNullOrWhiteSpace(_result))
                {
                    item_data _item = JsonConvert.DeserializeObject<item_data>(_result);
                    // Matches recalls by the looked-up item's rms code, not by the barcode itself.
                    List<recall_model> _listsearch = _displayList.Where(i => i.rms == _item.rms_code).ToList();
                    if (_listsearch.Count > 0)
                    {
                        List_recallitems.ItemsSource = _listsearch;
                        txt_itembarcodeEntry.Text = null;
                    }
                    else
                    {
                        List_recallitems.ItemsSource = _displayList;
                        txt_result.Text = "Sorry , no search result";
                        txt_itembarcodeEntry.Text = null;
                    }
                }
            }
            catch
            {
                // Also reached when the lookup or its parsing throws; Contains is case-sensitive.
                List<recall_model> _listsearch = _displayList.Where(i => i.item_name.Contains(_itemsrch)).ToList(); // search by name result
                if (_listsearch.Count > 0)
                {
                    List_recallitems.ItemsSource = _listsearch;
                    txt_itembarcodeEntry.Text = null;
                }
                else
                {
                    List_recallitems.ItemsSource = _displayList;
                    txt_result.Text = "Sorry , no search result";
                    txt_itembarcodeEntry.Text = null;
                }
            }

        }
    }
}
