/*
 * Fetches knowledge items as JSON from a service, binds them to a list, and opens a browser page
 * for an item when its button is tapped. Loading starts from the constructor without being
 * awaited.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelescopeMobile.Models;
using Newtonsoft.Json;
using TelescopeMobile.services;
using Xamarin.Essentials;

namespace TelescopeMobile.views.knowledge
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class knowledgeView : ContentPage
    {
        public knowledgeView()
        {
            InitializeComponent();
            // The constructor returns before the data arrives, and errors from the fetch or parse
            // are not caught here.
            LoadList();
        }

        private async void LoadList()
        {
            List<item_Knowledge> _item_knowledge = JsonConvert.DeserializeObject<List<item_Knowledge>>(await new GetService().startGet("0", "itemlookup/knowledge", null));
            
            knowledge_listview.ItemsSource = _item_knowledge;
        }

        private struct listwithimage
        {
            public string productName { get; set; }
            public string productImg { get; set; }
            public string productNote { get; set; }
            public ImageSource img { get; set; }
        }

        private async void btn_listopen_Clicked(object sender, EventArgs e)
        {
            // The item comes from the button's binding context, so this cast throws outside the
            // try if the sender isn't a list-row Button.
            item_Knowledge item = (item_Knowledge)((Button)sender).BindingContext;
            var uri = "https://knowledge-portal.example/print/expireKnowledge?imageID=" + item.Id.ToString();
            try
            {
                // Any failure to open the browser is swallowed, so the tap then does nothing
                // visible.
                await Browser.OpenAsync(uri);
            }
            catch (Exception)
            {
            }
        }
    }
}
