/*
 * Registration page that checks the form, builds a stores_users record from it and posts it to the
 * "allowentry/addUser/" endpoint through PostService. A click first runs checkEntry, then starts
 * the activity indicator, converts the numeric fields, tags the record with the device platform
 * and awaits the post. The outcome is shown in an alert.
 */
using System;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class register : ContentPage
    {
        public register()
        {
            InitializeComponent();
        }

        private async void btn_retrive_date_Clicked(object sender, EventArgs e)
        {
            // When validation fails, only the inline message is shown, and the indicator never
            // starts.
            if (!checkEntry())
            {
                txt_logFailed_reg.Text = "please , complete all required data";
                return;
            }
            
            txt_logFailed_reg.Text = null;
            activity_indicator.IsRunning = true;


            try
            {
               // Convert.ToInt32 throws on text such as "12a". The catch below then shows the
               // failure alert, and nothing is posted.
               var userdata = new stores_users
               {
                   store_code = Convert.ToInt32(txt_stcode.Text),
                   emp_id = Convert.ToInt32(txt_phId.Text),
                   emp_name = txt_PhName.Text,
                   loginPerm = true 
                   ,emp_Type = picker_empType.SelectedItem.ToString()
                   
               };

               // On platforms other than Android and iOS, device is left unset.
               if (Device.RuntimePlatform == Device.Android)
               { 
               
                   userdata.device = "Android";
               }

               else if (Device.RuntimePlatform == Device.iOS)
                      {
                           userdata.device = "iOS";
               }

                var postService = new PostService<stores_users>();

                // The boolean from startPost selects which alert is shown.
                var added = await postService.startPost(userdata, "allowentry/addUser/", null);

                if (added)
                {
                    await DisplayAlert("Success", "new user created Successfully, try sign in now", "Ok");
                }

                 else
                {
                     await DisplayAlert("Sorry!!", $"Failed to create new user", "Ok");
                }
          }

              catch
              {
                    await DisplayAlert(null, "Failed to create new user", "Ok");
              }

                 // This line is reached after success, failure or a caught exception, because the
                 // catch does not rethrow.
                 activity_indicator.IsRunning = false;
        }

        private bool checkEntry()
        {
            if (string.IsNullOrWhiteSpace(txt_phId.Text))
                return false;

            if (string.IsNullOrWhiteSpace(txt_PhName.Text))
                return false;

            if (string.IsNullOrWhiteSpace(txt_stcode.Text))
                return false;

            // SelectedIndex is -1 when nothing is picked. Rejecting that case keeps the caller
            // from calling ToString on an empty SelectedItem.
            if (picker_empType.SelectedIndex < 0)
                return false;

            return true;
        }
    }
}
