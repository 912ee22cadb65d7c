/*
 * A page that lets the user pick a month and a product category, then either loads that month's
 * archive items from the service into a list or opens a printable view in the system browser. Both
 * buttons build the same comma-separated query: the store code (or "0" when this is not a local
 * report), the month, the category number and a trailing "0". The constructor fills the month
 * picker once. The local-report flag passed to the constructor decides the store part of the
 * query.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TelescopeMobile.views.expArchive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class report : ContentPage
    {
        bool local_report;
        public report(bool _local_report)
        {
            InitializeComponent();
            fill_picker();
            local_report = _local_report;
            if (local_report)
            {
                Title = BaseUri.store_meta_data.store_name + " " + BaseUri.store_meta_data.store_code;
            }

        }

        private void fill_picker()
        {
            // Adds 24 entries, running from nine months back to fourteen months ahead of the
            // current month, each formatted as year, space, two-digit month.
            for (int i = -9; i < 15; i++)
            {
                DateTime dt = DateTime.Now.AddMonths(i);
                pickerDate.Items.Add(dt.ToString("yyyy MM"));

            }
        }


        private async void btn_filter_Clicked(object sender, EventArgs e)
        {
            // The list is cleared before anything else, so a missing selection or an empty reply
            // leaves it blank instead of showing the previous results.
            List_itemsArchive.ItemsSource = null;


            if (pickerDate.SelectedItem == null)
                return;

            var query = "";
            if (local_report)
            { query = BaseUri.st_code.ToString(); }
            else
            { query = "0"; }

            // Dropping the space turns the picker text into a six-digit year-month value for the
            // query.
            var month = pickerDate.SelectedItem.ToString().Replace(" ", "");

            query = query + "," + month + "," + cat_type() + ",0";




            this.activity_indicator.IsVisible = true;
            this.activity_indicator.IsRunning = true;

            var reply = await new GetService().startGet(query, "archive/returnMonth/");

            // A blank reply skips deserialization. The list stays empty, but the indicator is
            // still hidden.
            if (!string.IsNullOrWhiteSpace(reply))
            {


                List<archiveItems_WithImage> items = JsonConvert.DeserializeObject<List<archiveItems_WithImage>>(reply);
                List_itemsArchive.ItemsSource = items;

            }

            this.activity_indicator.IsRunning = false;
            this.activity_indicator.IsVisible = false;


        }

        async void btn_print_Clicked(System.Object sender, System.EventArgs e)
        {
            if (List_itemsArchive == null)
                return;

            if (pickerDate.SelectedItem == null)
                return;

            var query = "";
            if (local_report)
            { query = BaseUri.st_code.ToString(); }
            else
            { query = "0"; }

            var month = pickerDate.SelectedItem.ToString().Replace(" ", "");

            query = query + "," + month + "," + cat_type() + ",0";
           
            string url_open = "https://reports.example/print/expirearchive?srchDate=" + query;


            // Any failure to open the browser is swallowed, so nothing is shown to the user.
            try
            {
                await Browser.OpenAsync(url_open,BrowserLaunchMode.SystemPreferred);
            }
            catch { }

        }

        string cat_type()
        {

            // Later checks overwrite earlier ones, so if several buttons were checked, the last
            // one checked here decides. With none checked, the result is "0", the same as All.
            int cats = 0;
            if (btn_All.IsChecked)
            { cats = 0; }
            if (btn_beauty.IsChecked)
            { cats = 1; }
            if (btn_Wellness.IsChecked)
            { cats = 5; }
            if (btn_FMCG.IsChecked)
            { cats = 2; }
            if (btn_Mom.IsChecked)
            { cats = 4; }
            if (btn_Medicine.IsChecked)
            { cats = 3; }


            return cats.ToString();
        }

    }
}
