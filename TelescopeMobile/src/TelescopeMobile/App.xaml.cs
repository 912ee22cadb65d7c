/*
 * Starts the Xamarin.Forms application by loading its XAML-defined content and showing the login
 * form inside a navigation stack; the start, sleep and resume hooks do nothing.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelescopeMobile.views.Login;

namespace TelescopeMobile
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();



            if (Debugger.IsAttached)
            {
                // Both branches wrap Loginfrm in a NavigationPage, so later pages can be pushed
                // onto it.
                MainPage = new NavigationPage(new Loginfrm());
            }
            else 
                MainPage = new NavigationPage(new Loginfrm());
        }




        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

    }
}
