/*
 * Shows either recalled or expired items for the current store code and lets staff confirm that a
 * tapped item was taken off the shelf. The constructor picks a fetch method by mode. Each fetch
 * reads JSON from the service into the shared list field, then calls show_list to bind it and swap
 * the spinner for the list. After a successful removal post, the page clears the list and reruns
 * the same fetch, chosen by the stored mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelescopeMobile.Models;

using TelescopeMobile.services;



using Newtonsoft.Json; 

namespace TelescopeMobile.views.recall
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class recall_exp_report : ContentPage
    {
        /// <summary>
        /// Kept after construction so the selection handler can refetch the same kind of list after
        /// a removal.
        /// </summary>
        int report_mode;
        List<store_items> recall_exp_list = new List<store_items>();
        /// <summary>
        /// mode selects the list: 1 loads recalled items, 2 loads expired items; any other value
        /// loads nothing and the indicator keeps spinning.
        /// </summary>
        public recall_exp_report(int mode)
        {
            InitializeComponent();
            report_mode = mode;
            if (mode == 1)
            {
                makelist_recall();
            }

            if (mode == 2)
            {
                makelist_exp(); 
            }
        }
        /// <summary>
        /// Async void, so the constructor returns before the fetch finishes and the spinner stays
        /// up until show_list runs.
        /// </summary>
        async void makelist_recall()
        {

            txt_title.Text = "Recalled items at your store";
            GetService getService = new GetService();

            string return_string = await getService.startGet(BaseUri.st_code.ToString(), "priceRecall/recallLocations/", null);
            // Replaces the whole field with the service's list rather than merging into it.
            recall_exp_list = JsonConvert.DeserializeObject<List<store_items>>(return_string);

            show_list();
            

        }

        async void makelist_exp()
        {

            txt_title.Text = "Expired items at your store";
            GetService getService = new GetService();

            // Same flow as the recall fetch, but against the expired-items route.
            string return_string = await getService.startGet(BaseUri.st_code.ToString(), "recall_exp_list/retrive_expList/", null);
            recall_exp_list = JsonConvert.DeserializeObject<List<store_items>>(return_string);

            show_list();


        }
        void show_list()
        {

            // Bound before the list is made visible, so the list never appears without its items.
            List_recall.ItemsSource = recall_exp_list;
            activity_indicator.IsVisible = false;
            listitems.IsVisible = true;
        }
        async void List_recall_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            store_items selected_fromList = List_recall.SelectedItem as store_items;

            // Only the "Yes" button returns true, so only it goes on to post the removal.
            bool answer = await DisplayAlert("", "Please , Confirm this item removed from the shelf ?" + "\nبرجاء تأكيد حذف الصنف من الرف ؟", "Yes" , "Cancel");

            if (answer)
            {
                PostService<store_items> postService = new PostService<store_items>();
                bool post_result = await postService.startPost(selected_fromList , "recall_exp_list/remove_item/", null); // post_result return true or false.....

                if (post_result) // if post false then list view not affected ,, it still the same ....,,
                {
                    activity_indicator.IsVisible = true;
                    activity_indicator.IsRunning = true;
                    // Clears the visible rows while the refetch runs; show_list binds the fresh
                    // list once it arrives.
                    List_recall.ItemsSource = new List<store_items>();
                    if (report_mode == 1)
                    {
                        makelist_recall();
                    }

                    if (report_mode == 2)
                    {
                        makelist_exp();
                    }
                }

            }
        }
    }
}
