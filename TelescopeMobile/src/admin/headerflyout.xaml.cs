/*
 * Builds a Xamarin.Forms view from its XAML, then loads the logo image from an embedded resource.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class headerflyout : ContentView
    {
        public headerflyout()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates img_logo.
            loadIcons();
        }

        void loadIcons()
        {
            img_logo.Source = ImageSource.FromResource("TelescopeMobile.imgs.newlogo.png");
        }
    }
}
