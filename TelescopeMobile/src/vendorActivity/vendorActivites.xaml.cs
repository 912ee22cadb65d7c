/*
 * Code-behind for a XAML-compiled content page whose constructor only builds the view declared in
 * its markup.
 */
using TelescopeMobile.services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.vendorActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class vendorActivites : ContentPage
    {
        readonly BaseUri baseuri;
        int randomcode;
        public vendorActivites()
        {
            InitializeComponent();
        }
    }
}
