/*
 * Shows the admin page of store statuses. The constructor builds the controls, then starts a load
 * that fetches this device's status JSON, fills the list with its rows and replaces the busy
 * indicator with the list.
 */
using System;
using System.Collections.Generic;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace TelescopeMobile.views.admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class stores_updates : ContentPage
    {
        public stores_updates()
        {
            InitializeComponent();
            fill_storesStatus();
        }

        /// <summary>
        /// One row per store; a blank reply shows an empty list and errors are swallowed.
        /// </summary>
        async void fill_storesStatus()
        {
            try
            {
                string _statusJson = await new GetService().startGet(BaseUri.deviceID, "statics/storesStatue/");
                if (!String.IsNullOrWhiteSpace(_statusJson))
                {
                    List_storesStatus.ItemsSource = JsonConvert.DeserializeObject<List<stores_status>>(_statusJson);
                }
                // This line is reached on a null reply too, because startGet turns any failed
                // request into null. A reply that fails to parse jumps to the catch instead, so
                // the busy indicator stays on screen.
                activitystack_status.IsVisible = false;
                stack_status.IsVisible = true;
            }
            catch
            {

            }
        }
    }
}
