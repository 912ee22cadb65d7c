/*
 * Admin dashboard that fetches two lists from a web service and shows each in its own list view.
 * The constructor starts both loaders without awaiting them. Each loader shows its spinner, calls
 * GetService.startGet with BaseUri.deviceID and its own path, deserializes the JSON, sorts it
 * descending and binds it. It then hides the spinner and reveals its container. The two fields
 * hold the latest parsed lists.
 */
using System;
using System.Collections.Generic;
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Linq;

namespace TelescopeMobile.views.admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class globalDashboard : ContentPage
    {

        /// <summary>
        /// Starts empty and is replaced only when a non-blank response deserializes.
        /// </summary>
        private List<listStore_obj> list_topStoreQTY = new List<listStore_obj>();
        private List<neoStoresReturn> _neoStores = new List<neoStoresReturn>();

        public globalDashboard()
        {
            InitializeComponent();
            fill_list_topstores();
            fill_neoRegisters();
        }

        struct neoStoresReturn
        {
            public int Id { get; set; }
            public int store_code { get; set; }
            public int emp_id { get; set; }
            public string emp_Type { get; set; }
            public string device { get; set; }
            public string region { get; set; }
            public string store_name { get; set; }
        }


        /// <summary>
        /// Newtonsoft fills these properties by matching JSON keys to property names.
        /// </summary>
        class listStore_obj
        {
            public int store_code { get; set; }

            public string store_name { get; set; }
            public string store_reg { get; set; }

            public int store_qty { get; set; }
        }


       /// <summary>
       /// async void: the constructor cannot await it, so both fetches run concurrently; a failure
       /// hides the spinner and shows the list as it is.
       /// </summary>
       async void fill_list_topstores()
        {
            try
            {
              
                activitystack_topstores.IsVisible = true;

               string _storesJson = await new GetService().startGet(BaseUri.deviceID, "statics/dbstatue/");
               // A blank response skips binding, so the list view keeps its previous ItemsSource.
               if (!String.IsNullOrWhiteSpace(_storesJson))
               {
                    list_topStoreQTY = JsonConvert.DeserializeObject<List<listStore_obj>>(_storesJson);
                    // The list is ordered by store_qty, highest first: quantities 3, 10 and 7
                    // display as 10, 7, 3.
                    List_storesQty.ItemsSource = list_topStoreQTY.OrderByDescending(a => a.store_qty);
               }
                activitystack_topstores.IsVisible = false;

                listitems.IsVisible = true;
            }
            catch
            {
                activitystack_topstores.IsVisible = false;
                listitems.IsVisible = true;
            }
        }

        async void fill_neoRegisters()
        {
            try
            {

                activitystack_neoReg.IsVisible = true;

                string _neoJson = await new GetService().startGet(BaseUri.deviceID, "statics/neo_registerstatue/");
                if (!String.IsNullOrWhiteSpace(_neoJson))
                {

                    _neoStores = JsonConvert.DeserializeObject<List<neoStoresReturn>>(_neoJson);
                    // Registrations are listed by Id, highest first.
                    List_neoReg.ItemsSource = _neoStores.OrderByDescending(a => a.Id);
                }
               activitystack_neoReg.IsVisible = false;

                // Revealed even when nothing was bound, so an empty list can appear.
                stack_neo.IsVisible = true;
            }
            catch
            {
                activitystack_neoReg.IsVisible = false;
                stack_neo.IsVisible = true;
            }
        }
    }
}
