/*
 * Lets an admin load a headerless CSV of price changes, review the parsed rows in a list view and
 * post them to the server. The read handler gets a path from the file picker, reads each row by
 * column position into strings, then converts the rows into price history records kept in a page
 * field. The save handler sends that field and clears it and the list view only when the post
 * reports success. Rows must be read before saving, because saving does nothing while the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using TelescopeMobile.Models.service;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
namespace TelescopeMobile.views.admin
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class neoPriceChange : ContentPage
    {
        /// <summary>
        /// Shared between the two handlers: it is replaced on each successful parse and emptied
        /// after a successful post.
        /// </summary>
        List<priceUpdateHistory> _price_list=new List<priceUpdateHistory> { };
        public neoPriceChange()
		{
			InitializeComponent ();
            // Pixel size divided by density gives device-independent units, e.g. 1080 px at
            // density 2.75 gives about 393 units of width.
            stack_main.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            stack_main.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
            ImageSource save_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.saveicon.png");
            btn_changeprice.ImageSource = save_icon;
        }
        private  async void btn_readpricefile_Clicked(object sender, EventArgs e)
        {
            // Null when the picker is cancelled; priceRows then stays empty, so the list below
            // becomes empty too.
            string filePath = await openCSV();
            List<model_pricefile> priceRows = new List<model_pricefile>() { };
            if (filePath != null)
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    // With no header record the first line is read as data, so a header line in
                    // the file makes the rms conversion fail and shows the alert.
                    CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture) { HasHeaderRecord = false };
                    using (CsvReader csv = new CsvReader(reader, config, false))
                    {
                        priceRows = csv.GetRecords<model_pricefile>().ToList();
                    }
                }
            }
            // Each parse uses the invariant culture, so prices in the file must use '.' as the
            // decimal separator no matter what the device locale is. A malformed or empty rms or
            // price cell throws here: the list stays as it was and the user is told. Every row is
            // marked valid and given the same pricecode and update date.
            try
            {
                _price_list= priceRows.Select(a => new priceUpdateHistory { pricecode = 0, rms=Convert.ToInt32(a.rms, CultureInfo.InvariantCulture), name_en=a.name_en,name_ar=a.name_ar,category=a.category,barcode=a.barcode,oldPrice=Convert.ToDouble(a.oldPrice, CultureInfo.InvariantCulture),newPrice=Convert.ToDouble(a.newPrice, CultureInfo.InvariantCulture),valid=true, updateDate=new dateToInt().dateToint(0) }).ToList();
            }
            catch
            {
                await DisplayAlert(null, "This price file has a wrong rms or price", "Ok");
            }
            // After a failed conversion this shows the rows from the previous read, since
            // _price_list was not reassigned.
            neoprice_listview.ItemsSource = _price_list;
        }

        private async Task<string> openCSV()
        {
            // Android and Tizen accept any file type here, so a non-CSV file can reach the reader.
            var customFileType = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.Android, new[] { "*/*" } },
                    { DevicePlatform.UWP, new[] { ".csv",".csv" } },
                    { DevicePlatform.Tizen, new[] { "*/*" } },
                    { DevicePlatform.macOS, new[] { "csv","csv" } }, 
                });



            var result = await FilePicker.PickAsync(new PickOptions
            {
                PickerTitle = "Please select a comic file",
                FileTypes = customFileType
            });

            if (result != null)
            {
                return result.FullPath;
            }
            return null;
        }

        private async void btn_changeprice_Clicked(object sender, EventArgs e)
        {
            if (_price_list.Count == 0)
            {
                return;
            }
            PostService<List<priceUpdateHistory>> postService = new PostService<List<priceUpdateHistory>>();
            // On a false result the rows stay loaded and shown, so the same list can be posted
            // again.
            if (await postService.startPost(_price_list, "priceRecall/neoPriceChange/",null))
            {
                neoprice_listview.ItemsSource = new List<priceUpdateHistory> { };
                _price_list = new List<priceUpdateHistory> { };
            }
        }

        /// <summary>
        /// Every column is kept as a string and matched by zero-based position. The numeric
        /// conversion happens in the try block, so a bad cell ends in the alert.
        /// </summary>
        private class model_pricefile
        {
            [Index(0)]
            public string rms { get; set; }
            [Index(1)]
            public string name_en { get; set; }
            [Index(2)]
            public string name_ar { get; set; }
            [Index(3)]
            public string category { get; set; }
            [Index(4)]
            public string barcode { get; set; }
            [Index(5)]
            public string oldPrice { get; set; }
            [Index(6)]
            public string newPrice { get; set; }
        }
    }
}
