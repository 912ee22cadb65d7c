/*
 * Drives the sign-in screen. On construction it asks for camera permission, recolours the labels
 * and loads embedded icons, then waits for input. Sign-in runs a fixed sequence: a
 * connection-speed probe, a server version check, an optional device-ID shortcut to the admin
 * board, and then the member login call; any stage can stop early. A successful login deserializes
 * the reply into BaseUri.authModelApp and copies store and employee fields into other static
 * BaseUri members before pushing the main page. The version check fills updatelink for the update
 * button, and the stages share the failure label text.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using TelescopeMobile.services;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TelescopeMobile.views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loginfrm : ContentPage
    {
        public ICommand PermissionCommand { get; set; }
        /// <summary>
        /// Set only when Check_updateAvailable finds a newer version while running on Android or
        /// iOS; btn_update_Clicked opens whatever value it holds at that moment.
        /// </summary>
        string updatelink = "";
        public Loginfrm()
        {
            InitializeComponent();
            // RequestPermissionAsync is async void, so the constructor does not wait for it, and
            // the setup below runs while the permission prompt may still be open.
            RequestPermissionAsync();
            activateDarkMode();
            loadIcons();

        }

        void activateDarkMode()
        {
            BackgroundColor = Color.FromHex("#024854");

            txt_titleLarge.TextColor = Color.White;
            txt_titlesmall.TextColor = Color.White;
            txt_lablerSign.TextColor = Color.Wheat;
            btnLbl_register.TextColor = Color.AliceBlue;
            txt_login.TextColor = Color.White;


        }
        void loadIcons()
        {

            var linked = ImageSource.FromResource("TelescopeMobile.imgs.social.linkedin01.png");
            var whatsapp = ImageSource.FromResource("TelescopeMobile.imgs.social.whatsapp01.png");
            var workplace = ImageSource.FromResource("TelescopeMobile.imgs.icons.workplace.png");
            img_whatsapp.Source = whatsapp;
            img_linkedin.Source = linked;
            img_workplace.Source = workplace;
        }
        /// <summary>
        /// Sends a fixed literal to the same login endpoint as the real sign-in and discards the
        /// reply.
        /// </summary>
        async void btn_signIn3_Clicked(object sender, EventArgs e)
        {
            await new services.GetService().startGet("gdfgdf", "Auth/loginMember/", null);
        }

        
        async void btn_signIn_Clicked(object sender, EventArgs e)
        {
            // Every early return below resets the button and spinner by hand; a new exit path that
            // skips this leaves the button disabled.
            btn_signIn.IsEnabled = false;
            activity_indicator.IsRunning = true;

            // A speed of 0 stops sign-in, and a value up to 15 turns images off and shows a
            // warning but still continues. For example, a result of 10 sets _showImages to false
            // and goes on to the version check.
            double speed = await checkConnection();
            if (speed == 0)
            {
                txt_logFailed.Text = "No Internet Connection";
                activity_indicator.IsRunning = false;
                btn_signIn.IsEnabled = true;
                return;
            }
            else if (speed <= 15)
            {
                BaseUri._showImages = false;
                txt_logFailed.Text = "You have a bad internet connection";
            }
            else
            {
                BaseUri._showImages = true;
            }

            // The version check runs before any credentials are sent; when it reports a newer
            // version the update frame replaces the form and no login request is made.
            if (await Check_updateAvailable())
            {
                update_statue();
                return;
            }

            // Only when both fields are exactly "1000" is the device ID sent. A non-blank reply
            // replaces MainPage with the admin board rather than pushing a page, and a blank reply
            // falls through to the normal login.
            if (txt_scode.Text == "1000" && txt_phcode.Text == "1000")
            {
                var getdeviceID = await new services.GetService().startGet(BaseUri.deviceID, "statics/checkdeviceID/", null);
                if (!string.IsNullOrWhiteSpace(getdeviceID))
                {
                    Application.Current.MainPage = new admin.adminBoard();
                    activity_indicator.IsRunning = false;
                    btn_signIn.IsEnabled = true;
                    return;
                }
            }

            try
            {

                // Both codes travel as one comma-joined parameter; store 4033 and phone 11656
                // become "4033,11656".
                string checkResult = await new GetService().startGet(txt_scode.Text + "," + txt_phcode.Text, "Auth/loginMember/", null);

                if (checkResult != null)
                {

                    BaseUri.authModelApp = JsonConvert.DeserializeObject<Models.authmodels.AuthModel>(checkResult);
                    if (!BaseUri.authModelApp.isAuthenticated)
                    {
                        txt_logFailed.Text = "Sorry , this user not allowed";
                        activity_indicator.IsRunning = false;
                        btn_signIn.IsEnabled = true;
                        return;
                    }
                    
                    txt_logFailed.Text = "";

                    // Even after isAuthenticated passes, the token must be at least 20 characters
                    // and ExpiresON must not be below datetimeToInt(0), or the user is rejected
                    // with the same message.
                    if (BaseUri.authModelApp.Token.Length < 20 || BaseUri.authModelApp.isAuthenticated == false || BaseUri.authModelApp.ExpiresON < new Models.service.dateToInt().datetimeToInt(0))
                    {
                        txt_logFailed.Text = "Sorry , this user not allowed";
                        activity_indicator.IsRunning = false;
                        btn_signIn.IsEnabled = true;
                        return;
                    }
                    else
                    {
                        // These static fields are read by later pages, so they are filled before
                        // mainFrm is pushed.
                        BaseUri.st_code = BaseUri.authModelApp.store_id;
                        BaseUri.ph_code = BaseUri.authModelApp.emp_id;
                        BaseUri.store_meta_data = BaseUri.authModelApp.store_meta_data;
                        BaseUri.st_Name = BaseUri.store_meta_data.store_name;

                        await Navigation.PushAsync(new views.introfolder.mainFrm());
                    }



                }
                else
                {
                    // Check_updateAvailable writes "Service not availabe right now" when its
                    // request throws; this guard keeps that message instead of replacing it when
                    // the login call also returns null.
                    if (txt_logFailed.Text!= "Service not availabe right now")
                    {
                        txt_logFailed.Text = "Sorry , User not available";
                    }
                }
            }
            catch (Exception er)
            {

                // Only the phone code "11656" sees the raw exception message; every other user
                // gets the generic text.
                if (txt_phcode.Text == "11656")
                {
                    txt_logFailed.Text = er.Message;
                }
                else
                {
                    txt_logFailed.Text = "Sorry , User not available";
                }
            }

            // Reached after a pushed main page, a null reply or a caught exception, but not after
            // the early returns above.
            activity_indicator.IsRunning = false;
            btn_signIn.IsEnabled = true;
        }

        void update_statue()
        {
            frame_main.IsVisible = false;
            frame_update.IsVisible = true;
            frame_register.IsVisible = false;
            activity_indicator.IsRunning = false;
        }

        /// <summary>
        /// Only android_ver is compared with current_ver(), even on iOS. A server value of 12
        /// against a local 11 returns true, and equal values return false. Any exception in the
        /// request, parsing or comparison returns false after setting the label, so a failing
        /// version service never blocks login.
        /// </summary>
        async Task<bool> Check_updateAvailable()
        {
            try
            {
                var versionJson = await new GetService().startGet("0", "allowentry/CheckVersion/", null);


                var latestVersion = JsonConvert.DeserializeObject<Models.service.versionBase.versionModel>(versionJson);

                var base_ver = new Models.service.versionBase();


                if (latestVersion.android_ver > base_ver.current_ver().android_ver)
                {
                    if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                    {
                        updatelink = latestVersion.android_link;
                    }
                    else if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                    {
                        updatelink = latestVersion.ios_link;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                txt_logFailed.Text = "Service not availabe right now";
                return false;
            }

        }
        /// <summary>
        /// Opens the link stored by the last successful version check in the system browser.
        /// </summary>
        async void btn_update_Clicked(object sender, EventArgs e)
        {
            await Xamarin.Essentials.Browser.OpenAsync(updatelink, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
        }
        async void RequestPermissionAsync()
        {
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
            if (status != Xamarin.Essentials.PermissionStatus.Granted)
            {
                await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
            }
        }

        void txt_scode_Completed(object sender, EventArgs e)
        {
            txt_phcode.Focus();
        }

        /// <summary>
        /// Pressing Enter in the phone field runs the full sign-in; the handler ignores the null
        /// sender and arguments.
        /// </summary>
        void txt_phcode_Completed(object sender, EventArgs e)
        {
            btn_signIn_Clicked(null, null);
        }

        /// <summary>
        /// The register page opens only when no newer version is reported; the label and spinner
        /// are restored after PushAsync completes.
        /// </summary>
        async void btnLbl_register_Tapped(object sender, EventArgs e)
        {
            btnLbl_register.IsEnabled = false;
            activity_indicator.IsRunning = true;
            activity_indicator.IsVisible = true;

            if (await Check_updateAvailable())
            {
                update_statue();
                return;
            }
            else
            {
                await Navigation.PushAsync(new Login.register());
                btnLbl_register.IsEnabled = true;
                activity_indicator.IsRunning = false;
                activity_indicator.IsVisible = false;
            }


        }

        /// <summary>
        /// Sets fixed store and employee codes and opens the main page without contacting the
        /// server or filling authModelApp.
        /// </summary>
        async void btn_testlogin_Clicked(object sender, EventArgs e)
        {
            BaseUri.st_code = 4033;
            BaseUri.ph_code = 11656;
            await Navigation.PushAsync(new views.introfolder.mainFrm());
        }

        async void txt_lablerSign_tapped(object sender, EventArgs e)
        {
            await Xamarin.Essentials.Browser.OpenAsync("https://www.linkedin.com/in/sample-developer/", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// The sign-in handler treats a result of 0 as no connection and a result up to 15 as a
        /// slow one.
        /// </summary>
        async Task<double> checkConnection()
        {
            return await new Models.service.speedTest().CheckInternetSpeed();

        }

        /// <summary>
        /// This handler and the ones below open fixed external profile pages in the system browser.
        /// </summary>
        async void img_twitter_click(object sender, EventArgs e)
        {
            await Xamarin.Essentials.Browser.OpenAsync("https://twitter.com/sample_developer", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);

        }
        async void img_linkedin_click(object sender, EventArgs e)
        {
            await Xamarin.Essentials.Browser.OpenAsync("https://linkedin.com/in/sample-developer", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);

        }
        async void img_whatsapp_click(object sender, EventArgs e)
        {
            await Xamarin.Essentials.Browser.OpenAsync("https://wa.me/10000000000", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);

        }
        async void img_workplace_click(object sender, EventArgs e)
        {
            await Xamarin.Essentials.Browser.OpenAsync("https://academy-workplace.example/profile.php?id=100000000000000", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);

        }
    }
}
