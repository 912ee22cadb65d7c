using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelescopeMobile.services;
using TelescopeMobile.Models;
using ZXing.Net.Mobile.Forms;


namespace TelescopeMobile.views.expArchive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class historySrch : ContentPage
    {
        public historySrch()
        {
            InitializeComponent();
        }


        async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // The entry's Completed event also lands here; empty text opens the camera too.
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {// search for the typed code, otherwise open the camera to scan

                start_search(txt_itembarcodeEntry.Text);

                txt_itembarcodeEntry.Text = null;

            }
            else
            {
                var scanPage = new ZXingScannerPage();
                await Navigation.PushAsync(scanPage);
                scanPage.OnScanResult += (result) =>
                {
                    // Stop scanning
                    scanPage.IsScanning = false;

                    // Pop the page and search for the result
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync();



                        string newResult = null;
                        try
                        {
                            if (result.Text.Length > 15)
                            {
                                // Skips the first character and reads up to the next 16 as a
                                // whole number, which drops leading zeros: "X0001234567890123…"
                                // gives "1234567890123".
                                newResult = Convert.ToInt64(result.Text.Substring(1, Math.Min(16, result.Text.Length - 1))).ToString();
                            }
                            else
                            {
                                newResult = result.Text;
                            }
                        }
                        catch
                        {
                            // A long code that is not a number is searched as it was read.
                            newResult = result.Text;
                        }
                        

                        start_search(newResult);
                    });
                };
            }


        }

        async private void start_search(string itemCode)
        {
            if (string.IsNullOrWhiteSpace(itemCode))
            {
                List_storesHistory.ItemsSource = new List<archiveItems_WithImage>();
            }
            else
            {
                activity_indicator.IsVisible = true;
                activity_indicator.IsRunning = true;
                List_storesHistory.IsVisible = false;



                // Cleared first so an empty response leaves no results from the previous search.
                List_storesHistory.ItemsSource = new List<archiveItems_WithImage>();
                GetService get_record = new GetService();
                string jsonResult = await get_record.startGet(itemCode, "archive/returnHistory/", null);

                if (!string.IsNullOrWhiteSpace(jsonResult))
                {
                    List<archiveItems_WithImage> list_storesHistory = JsonConvert.DeserializeObject<List<archiveItems_WithImage>>(jsonResult);


                    List_storesHistory.ItemsSource = list_storesHistory;
                }


                activity_indicator.IsVisible = false;
                activity_indicator.IsRunning = false;
                List_storesHistory.IsVisible = true;
            }
        }
    }

  
}
