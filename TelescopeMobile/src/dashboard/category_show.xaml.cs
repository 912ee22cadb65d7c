/*
 * Shows the shelves of one category: it fetches their JSON from a web service, converts each
 * shelf's last-update value into a freshness fraction and a slashed date, and binds the list to
 * the page. The constructor starts the load without awaiting it, so the title is set while the
 * request is still pending. Tapping a shelf opens its update page by barcode.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using TelescopeMobile.views.shelf;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class category_show : ContentPage
    {
        public category_show(int catType)
        { 
            InitializeComponent();
            serchCat(catType);
            Title = new db.Service.catName().get_CatName(catType)+" Division";
        }

        private async void serchCat(int catNo)
        {
            // The request joins BaseUri.st_code and the category number, with the
            // shelfCom/catShelfs/ path.
            string searching_data = await new GetService().startGet(BaseUri.st_code + catNo.ToString(), "shelfCom/catShelfs/");
            // On a null response the spinner stays visible and the list stays empty.
            if (searching_data == null) { return;}
            var show_list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<categoryList>>(searching_data);
            foreach (categoryList item in show_list)
            {
                // Maps the last update linearly across a window from dateToint(-90) to
                // dateToint(0): equal to dateToint(0) gives 1, equal to dateToint(-90) gives 0,
                // and halfway gives 0.5. Older values go below 0.
                item.complete_percent = 1 - (new TelescopeMobile.Models.service.dateToInt().dateToint(0) - Convert.ToDouble(item.shelf_lastupdate)) / (Convert.ToDouble(new TelescopeMobile.Models.service.dateToInt().dateToint(0)) - new TelescopeMobile.Models.service.dateToInt().dateToint(-90));
                // Expects at least 6 characters, yyyyMMdd-style: 20240315 becomes 2024/03/15. A
                // shorter value throws.
                item.shelf_lastupdate = item.shelf_lastupdate.Substring(0,4) + "/" + item.shelf_lastupdate.Substring(4, 2)+"/"+item.shelf_lastupdate.Substring(6, item.shelf_lastupdate.Length-6);

            }
            // The list is filled before the spinner is hidden and the content is shown.
            List_stands.ItemsSource = show_list;
            activity_indicator.IsVisible = false;
            stack_main.IsVisible = true;
        }

        private async void List_stands_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            // Items bound here are categoryList, which derives from category_showlist, so this
            // cast succeeds for them.
            category_showlist selectView = e.SelectedItem as category_showlist;
            // selectView is null when the selection is cleared, so this line would throw.
            await Navigation.PushAsync(new updateShelf(selectView.shelf_barcode.ToString()));
        }
        /// <summary>
        /// Adds the computed freshness fraction to each shelf record for binding.
        /// </summary>
        public class categoryList : category_showlist
        {
            public Double complete_percent { get; set; }
        }
    }
}
