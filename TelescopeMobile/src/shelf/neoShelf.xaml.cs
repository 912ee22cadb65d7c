/*
 * Page that creates a new shelf record. The constructor generates a random shelf code once and
 * shows it both as text and as a barcode. On the button click, the page reads the chosen category
 * and posts a record holding that code to "shelfCom/neoShelf". On success it closes itself.
 */
using System;
using TelescopeMobile.Models;
using TelescopeMobile.Models.service;
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;

namespace TelescopeMobile.views.shelf
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class neoShelf : ContentPage
    {
        private readonly BaseUri baseuri;
        
        /// <summary>
        /// Set once in the constructor and read by newShelf, so the posted code matches the one
        /// displayed for the life of the page.
        /// </summary>
        private int randomcode;
        public neoShelf()
        {
            InitializeComponent();
            baseuri = new BaseUri();
            // Must run after InitializeComponent because it writes to txt_shelfcode and
            // barcode_view.
            create_random_shelfbarcode();
        }
        async void newShelf()
        {
            // A result of 0 means no category button is checked.
            if (cat_type() == 0)
            {
                await DisplayAlert("", "Please , choose category", "OK");
                return;
            }
            shelfes_data shelfData = new shelfes_data
            {
                store_code = BaseUri.st_code,
                shelf_barcode = randomcode, // تستبدل بشكل عشوائي
                update_date = new dateToInt().dateToint(0),
                category = cat_type(),
                shelf_qty_past = 0,
                shelf_qty_now = 0,
                printCode = 0
            };


            // startPost reports success as a bool, and only success leaves the page.
            if(await new PostService<shelfes_data>().startPost(shelfData, "shelfCom/neoShelf",null))
            {
                
                await DisplayAlert("", "New shelf barcode created", "Ok");

                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Message", "Failed , please close the app and try again . ", "Ok");
            }
        }

        /// <summary>
        /// newShelf is async void, so the handler returns before the post completes.
        /// </summary>
        void btn_strtscan_Clicked(System.Object sender, System.EventArgs e)
        {
            newShelf();
        }
        string create_random_shelfbarcode()
        {
            Random random = new Random();
            //set the random number to shelfcode value
           randomcode = Convert.ToInt32(BaseUri.st_code.ToString() + random.Next(1,99999).ToString());
            txt_shelfcode.Text = randomcode.ToString();
            barcode_view.BarcodeValue = randomcode.ToString();
            
        
            return randomcode.ToString();
        }
       /// <summary>
       /// Each check overwrites the last, so if several buttons are checked, the last one tested
       /// wins. For example, Beauty plus FMCG yields 2.
       /// </summary>
       int cat_type()
        {
            int categoryresult = 0;
            if (btn_beauty.IsChecked)
            {
                categoryresult = 1;
            }
            if (btn_Wellness.IsChecked)
            {
                categoryresult = 5;
            }
            if (btn_FMCG.IsChecked)
            {
                categoryresult = 2;
            }
            if (btn_Mom.IsChecked)
            {
                categoryresult = 4;
            }
            if (btn_Medicine.IsChecked)
            {
                categoryresult = 3;
            }

            return categoryresult;
        }
    }
}
