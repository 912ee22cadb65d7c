/*
 * Lets the user build a list of stand codes that belong to the current station, then posts that
 * list and opens a browser page for printing them. Every entry added on this page carries the same
 * print code, which is created once when the page is built. That code is sent with the list, and
 * the print page is looked up by the same code.
 */
using db.Service;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.shelf
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class reprintQrcode : ContentPage
    {
        
        int prnt_code;
        
        List<shelfes_data> qrcode_List = new List<shelfes_data>();

       

        public reprintQrcode()
        {
            InitializeComponent();
            scannedList.ItemsSource = qrcode_List;
            // Joins the station code and a random number from 1 to 9998 as text, then parses the
            // result: st_code 1234 and random 56 give 123456.
            prnt_code = Convert.ToInt32(BaseUri.st_code.ToString() + new Random().Next(1, 9999).ToString());
        }
        private void fill_list(int standCode)
        {
            shelfes_data stand = new shelfes_data();
            
                stand.Id = qrcode_List.Count + 1;
                stand.shelf_barcode = standCode;
                // Takes the fifth digit of the code: 12347 passes 7.
                stand.qrcodeImg = new catName().get_CatName(Convert.ToInt32(standCode.ToString().Substring(4,1)));
                stand.printCode = prnt_code;
            
            qrcode_List.Add(stand);
            // List<T> raises no change events, so the source is cleared and reassigned to make the
            // list view redraw.
            scannedList.ItemsSource = null;
            scannedList.ItemsSource = qrcode_List;
            txt_standcode.Text = "";
            
        }

        private void btn_addtoList_Clicked(object sender, EventArgs e)
        {
            try
            {
                int standCode = Convert.ToInt32(txt_standcode.Text);
                // The first four characters must match the station code's text. Non-numeric or
                // short input throws, and the empty catch discards it.
                if(txt_standcode.Text.Substring(0,4)!= BaseUri.st_code.ToString())
                {
                    return;
                }
               
                fill_list(standCode);
            }
            catch
            {

            }

        }

        private async void btn_print_barcodes_Clicked(object sender, EventArgs e)
        {
            if (qrcode_List.Count < 1) { return; }

            // Stays disabled until the post and browser launch finish, so the button cannot start
            // a second upload.
            btn_print_barcodes.IsEnabled = false;
            
            if (await new PostService<List<shelfes_data>>().startPost(qrcode_List, "shelfCom/recreateQrcode", null))
            {
                // Opens only when the post succeeds, passing the shared print code.
                await Browser.OpenAsync("https://shelf-portal.example/printCategoryBarcode/qrCategory2?printListcode=" + prnt_code.ToString(), BrowserLaunchMode.SystemPreferred);
            }

            btn_print_barcodes.IsEnabled = true;


        }
    }
}
