/*
 * Builds the app's home page. The constructor sizes the layout to the screen, assigns embedded
 * icons, and, when BaseUri._showImages is true, starts three fire-and-forget loads (trending
 * items, the store summary card, a news message); each fills its own controls when its request
 * returns. Most button handlers push another page or open an external link in the system browser,
 * some only after an action sheet choice. The trending result is kept in _topTrendList so the
 * category radio buttons can re-filter it locally without a new request.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using TelescopeMobile.services;
using Xamarin.Essentials;
using Newtonsoft.Json;
using TelescopeMobile.Models;
using System.Collections.Generic;
using TelescopeMobile.Models.msg;
using Microcharts;
using TelescopeMobile.Models.service;
using System.Linq;
using System.Threading.Tasks;
using TelescopeMobile.views.expArchive;
using TelescopeMobile.views.shelf;

namespace TelescopeMobile.views.introfolder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class mainFrm : ContentPage
    {
        /// <summary>
        /// Holds the last deserialized trending list. It starts empty, so a category change before
        /// any load shows an empty list instead of failing on null.
        /// </summary>
        List<archiveItems_WithImage> _topTrendList = new List<archiveItems_WithImage>();

        public mainFrm()
        {
            InitializeComponent();

            // Dividing pixels by Density gives device-independent units; for example, 1080 px at
            // density 3 requests a width of 360.
            stack_main.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            stack_main.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

            load_icons();
            stackOpex.IsVisible = false;

            // Uses a quarter of the main page height as read during construction; getMeta_data
            // later replaces this with a fixed 210 when the store card loads.
            stack_header.HeightRequest = (Application.Current.MainPage.Height / 4);


            // The three loaders are async void, so the constructor does not wait for them; they
            // run concurrently and finish in any order.
            if (BaseUri._showImages == true)
            {
                trend_items();
                getMeta_data();

                app_msg();
            }
            
        }
        /// <summary>
        /// ImageSource.FromResource resolves embedded resources by their full manifest name, so
        /// each string must match an embedded resource name in the assembly exactly or that image
        /// stays blank.
        /// </summary>
        void load_icons()
        {
            var itemFalse = ImageSource.FromResource("TelescopeMobile.imgs.icons.empty.png");
            var logoIcon = ImageSource.FromResource("TelescopeMobile.imgs.newlogo.png");
            var itemIcon = ImageSource.FromResource("TelescopeMobile.imgs.icons.add.png");
            var commonIcon = ImageSource.FromResource("TelescopeMobile.imgs.icons.shelfbarcode.png");
            var dashIcon = ImageSource.FromResource("TelescopeMobile.imgs.icons.dashboard.png");
            var archiveicon_global = ImageSource.FromResource("TelescopeMobile.imgs.icons.archiveglobal.png");
            var archiveicon_local = ImageSource.FromResource("TelescopeMobile.imgs.icons.localarchive.png");
            var printqr = ImageSource.FromResource("TelescopeMobile.imgs.icons.printqr.png");
            var fridgeicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.fridge.png");
            var recallicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.recall.png");
            var loactionicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.location.png");
            var priceicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.priceicon.png");
            var manualicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.manual.png");
            var historyicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.srchhistory.png");
            var knowvicon = ImageSource.FromResource("TelescopeMobile.imgs.icons.knowledgeIcon.png");
            var aboutus = ImageSource.FromResource("TelescopeMobile.imgs.icons.workplace.png");
            var icon_trendprint = ImageSource.FromResource("TelescopeMobile.imgs.icons.print004.png");
            var insuranceIcon = ImageSource.FromResource("TelescopeMobile.imgs.icons.healthinsurance.png");

            
            jalvelix_img_logo.Source = logoIcon;

            btn_addtoarchive.ImageSource = itemIcon;
            btn_qrstand.ImageSource = commonIcon;
            btn_dashboard.ImageSource = dashIcon;

            btn_archive.ImageSource = archiveicon_global;
            btn_contact.ImageSource = archiveicon_local;
            btn_prntqr.ImageSource = printqr;
            btn_fridge.ImageSource = fridgeicon;
            btn_recal.ImageSource = recallicon;
            btn_knowledge.ImageSource = knowvicon;
            btn_manual.ImageSource = manualicon;
            btn_insurance.ImageSource = insuranceIcon;
            
            btn_price.ImageSource = priceicon;
            btn_history.ImageSource = historyicon;

            img_printTopTrend.Source = icon_trendprint;
        }

        async void btn_stand_scan(object sender, EventArgs e)
        {
            
            await Navigation.PushAsync(new shelf.updateShelf(null));
        }

        async void btnprintQRcode_Clicked(object sender, EventArgs e) 
        {
            string action = null;
            // With a null title and a null cancel button, "OK" is the destruction button; the call
            // returns the tapped button's text, so the comparisons below must match the option
            // strings exactly. Choosing OK or dismissing the sheet navigates nowhere.
            string menu_click = await DisplayActionSheet(action, action, "OK", "Generate new Qrcode", "Re-print Old Qrcode");
            if (menu_click == "Generate new Qrcode")
            {
                await Navigation.PushAsync(new printQR());
            }
            if (menu_click == "Re-print Old Qrcode")
            {
                await Navigation.PushAsync(new reprintQrcode());
            }
        }

        async void btn_additemtoArchive_Clicked(object sender, EventArgs e) 
        {

            await Navigation.PushAsync(new expArchive.neoArchive());

        }

        async void btn_report_Clicked(object sender, EventArgs e) 
        {
            string action = null;
            string menu_click = await DisplayActionSheet(action, action, "OK", "Expire archive", "Your store expire archive");

            // The first option passes false to report and the second passes true; any other result
            // does nothing.
            if (menu_click == "Expire archive")
            {
                await Navigation.PushAsync(new report(false));
            }

            if (menu_click == "Your store expire archive")
            {
                await Navigation.PushAsync(new report(true));
            }
            
        }

        async void btndashboard_Clicked(object sender, EventArgs e) 
        {

            await Navigation.PushAsync(new dashboard.dashBoard2nd());
        }

        async void btn_Refrigerator_Clicked(object sender, EventArgs e) 
        {
            // Only ph_code values below 30000 open the freezer page; every other value gets an
            // alert instead.
            if (BaseUri.ph_code < 30000)
            {
                await Navigation.PushAsync(new freezer.freezerSheet());
            }
            else
            {
                await DisplayAlert(null, "You are not allowed to enter this page", "Ok");
            }
            

        }

        async void btn_about_Clicked(object sender, EventArgs e) 
        {
            string action = null;
            // Each option opens an external page in the system browser; the sheet's OK button
            // opens nothing.
            string menu_click = await DisplayActionSheet(action, action, "OK", "WhatsApp", "Workplace");

            if (menu_click == "WhatsApp")
            {
                await Browser.OpenAsync("https://wa.me/10000000000", BrowserLaunchMode.SystemPreferred);
            }
            if (menu_click == "Workplace")
            {
                await Browser.OpenAsync("https://team.workplace.example/profile.php?id=100000000000000", BrowserLaunchMode.SystemPreferred);
            }

            
        }
        async void btn_knowledge_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new knowledge.knowledgeView());
        }

        async void btn_recall_Clicked(object sender, EventArgs e) 
        {

            await Navigation.PushAsync(new recall.recall_history());
        }

        async void btn_viewexpirs_Clicked(object sender, EventArgs e) 
        {
            await Navigation.PushAsync(new recall.recall_exp_report(2));
        }

        async void btn_price_Clicked(object sender, EventArgs e) 
        {
            string action = null;
            // The two options lead to different pages, the tag printing page and the price history
            // page.
            string menu_click = await DisplayActionSheet(action, action, "OK", "Print PriceTag", "Price Update History");

            if (menu_click == "Print PriceTag")
            {
                await Navigation.PushAsync(new shelf.priceTagPrint());
            }
            if (menu_click == "Price Update History")
            {
                await Navigation.PushAsync(new price.priceHistory());
            }
        }






        /// <summary>
        /// The three mood radio buttons map to codes 1, 2 and 3, which become part of the request
        /// key in mood_function.
        /// </summary>
        void btn_happy_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            mood_function(1);
        }

        void btn_good_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            mood_function(2);
        }

        void btn_down_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {

            mood_function(3);
        }
        /// <summary>
        /// Sends the mood to the service and shows the returned text with a stepped fade-in,
        /// replacing the question and radio group.
        /// </summary>
        async void mood_function(int mood_code)
        {
            // The key is plain concatenation with no separators; for example, st_code 12, mood 2,
            // a dateToint result of 5 and ph_code 345 give "1225345".
            string keyrec = BaseUri.st_code.ToString() + mood_code.ToString() + new dateToInt().dateToint(0).ToString() + BaseUri.ph_code.ToString();
            var getservice = new GetService();
            var get_msg = await getservice.startGet(keyrec, "storeid/retriveMsg/");
            // The short delays stagger the swap so the question and radio group hide before the
            // message appears.
            await Task.Delay(200);
            {
                radioGP.IsVisible = false;
                txt_moodMSg.IsVisible = true;
                mood_quis.IsVisible = false;
            }

            await Task.Delay(200);
            // The text is set after the label is made visible; the opacity then rises 0.25, 0.50,
            // 1 over about 200 ms.
            txt_moodMSg.Text = get_msg;

            txt_moodMSg.Opacity = 0.25;

            await Task.Delay(100);

            txt_moodMSg.Opacity = 0.50;

            await Task.Delay(100);

            txt_moodMSg.Opacity = 1;

        }

        /// <summary>
        /// Fills the trending list and keeps the full result in _topTrendList, so the category
        /// filter can filter it without a new request.
        /// </summary>
        async void trend_items()
        {
            // The list is hidden and the spinner shown while the request runs.
            stack_trend.IsVisible = false;
            activity_trend.IsVisible = true;
            activity_trend.IsRunning = true;

            try
            {
                var getservice = new GetService();
                string keyrec = "888,0,0,1";
                string service_name = "archive/returnMonth/";
                // The key string selects the trending dataset from the same endpoint that
                // opex_items calls with a different key.
                string trendMsg = await getservice.startGet(keyrec, service_name);

                // An empty or whitespace response leaves both _topTrendList and the displayed list
                // as they were.
                if (!string.IsNullOrWhiteSpace(trendMsg))
                {
                    // The stored list keeps the server's order; only this display is sorted by
                    // itemTrend descending, so later category views show items in server order.
                    _topTrendList = JsonConvert.DeserializeObject<List<archiveItems_WithImage>>(trendMsg);
                    
                        List_trendItems.ItemsSource = _topTrendList.OrderByDescending(a => a.itemTrend).ToList();
                   
                }
            }
            catch
            {
            }

            // These steps come after the try/catch, so the spinner is cleared and the list shown
            // even when the request or parsing throws.
            activity_trend.IsVisible = false;
            activity_trend.IsRunning = false;
            stack_trend.IsVisible = true;

        }


        /// <summary>
        /// Loads a second list through the same endpoint with a different key and shows it sorted
        /// by Id descending; errors are ignored and the previous items stay.
        /// </summary>
        async void opex_items()
        {
           
            try
            {
                var getservice = new GetService();
                string keyrec = "999,0,0,1";
                string service_name = "archive/returnMonth/";
                string trendMsg = await getservice.startGet(keyrec,service_name);


                if (!string.IsNullOrWhiteSpace(trendMsg))
                {
                    List<archiveItems_WithImage> _loadOPEXList = JsonConvert.DeserializeObject<List<archiveItems_WithImage>>(trendMsg);
                    List_storesopx.ItemsSource = _loadOPEXList.OrderByDescending(a => a.Id).ToList();
                }
            }
            catch {
            }
            
        }





        /// <summary>
        /// Fills the header card with the store's shelf and archive counts; on any exception the
        /// labels keep whatever text they already had.
        /// </summary>
        async void getMeta_data()
        {
            try
            {
                // The title shows the store code right away, before the request returns.
                txt_title.Text = BaseUri.st_code.ToString();
                var getservice = new GetService();
                // The request key is st_code followed by ph_code with no separator; a null
                // response returns early and leaves the other labels unchanged.
                var get_MetaData = await getservice.startGet(BaseUri.st_code.ToString() + BaseUri.ph_code.ToString(), "shelfCom/storeCard/");
                if (get_MetaData == null)
                    return;

                // shelf_color is shown as text in txt_checkPerc, while the numeric fields are
                // converted with ToString.
                category_showlist _list_shelf_ticket = JsonConvert.DeserializeObject<category_showlist>(get_MetaData.ToString());
                txt_allItms.Text = _list_shelf_ticket.shelf_itmNo.ToString();
                txt_expItms.Text = _list_shelf_ticket.shelf_expNo.ToString();
                txt_checkPerc.Text = _list_shelf_ticket.shelf_color;

                txt_all_archive.Text = "Your archive contain " + _list_shelf_ticket.archive_all_items.ToString() + " items";

                txt_exp_archive.Text = "This month " + _list_shelf_ticket.archive_exp_thismonth.ToString() + " expire items";
                // This fixed height replaces the quarter-page height from the constructor, but
                // only after a successful load.
                stack_header.HeightRequest = 210;
                
            }
            catch { }


        }
        /// <summary>
        /// Shows the news text in an alert only when newsMsg returns an object; a null result shows
        /// nothing.
        /// </summary>
        async void app_msg()
        {
            var getmsg = new newsMsg();
            var msg = await getmsg.getNews();
            if (msg != null)
            {
                await DisplayAlert(null, msg.msg_txt, "Ok");
            }
            
        }

        async void btn_manual_Clicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync("https://youtu.be/XMy6do2g-1M", BrowserLaunchMode.SystemPreferred);
        }

        async void btn_history_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new historySrch());
            
        }

        async void btn_prntTrend_Clicked(object sender, EventArgs e)
        {
            // Uses the same key string as trend_items, so the printed report is requested for the
            // same dataset as the list.
            string datefilter = "888,0,0,1";
            var path = "https://print-portal.example/print/expirearchive?srchDate="+datefilter ;

            try
            {
                await Browser.OpenAsync(path, BrowserLaunchMode.SystemPreferred);
            }
            catch { }
             

        }

        async void btn_prntOpx_Clicked(object sender, EventArgs e)
        {
            // Uses the same key string as opex_items; if the browser cannot be opened the
            // exception is ignored.
            string datefilter = "999,0,0,1";
            var path = "https://print-portal.example/print/expirearchive?srchDate=" + datefilter;
            try
            {
                await Browser.OpenAsync(path, BrowserLaunchMode.SystemPreferred);
            }
            catch { }
        }

        async void btn_workplace_Clicked(object sender, EventArgs e)
        {
            await Browser.OpenAsync("https://team.workplace.example/groups/100000000000000/permalink/100000000000001/", BrowserLaunchMode.SystemPreferred);    
        }

        /// <summary>
        /// Checks the buttons in a fixed order, so a later checked button overrides an earlier one;
        /// when none is checked the result is 0. Codes: All 0, beauty 1, FMCG 2, Medicine 3, Mom 4,
        /// Wellness 5.
        /// </summary>
        int cat_type()
        {
            int code = 0;

            if (btn_All.IsChecked)
            {
                code = 0;
            }
            if (btn_beauty.IsChecked)
            {
                code = 1;
            }
            if (btn_Wellness.IsChecked)
            {
                code = 5;
            }
            if (btn_FMCG.IsChecked)
            {
                code = 2;
            }
            if (btn_Mom.IsChecked)
            {
                code = 4;
            }
            if (btn_Medicine.IsChecked)
            {
                code = 3;
            }

            return code;
        }

        /// <summary>
        /// Handles CheckedChanged from every category button; the code is turned into a category
        /// name, and a null name shows the full stored list.
        /// </summary>
        void btn_select_category_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            string cat_name = new db.Service.catName().get_CatName(cat_type());

            if (cat_name != null)
            {
                // Filters by exact CatName equality on the cached list, so no request is made and
                // items with a differently spelled name are left out.
                List_trendItems.ItemsSource = _topTrendList.Where(x => x.CatName == cat_name).ToList();
            }
            else
            {
                List_trendItems.ItemsSource = _topTrendList;
            }
            

            
        }

        async void btn_insurance_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new views.insurance.MedPage());
        }
    }
}
