/*
 * Builds an admin Shell from its XAML markup, then loads four images embedded in the assembly and
 * sets them as the icons of four named shell items.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.admin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class adminBoard : Shell
    {
        public adminBoard()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates the list_ items that loadIcons
            // assigns to.
            loadIcons();
        }

        void loadIcons()
        {
            // The resource names are manifest names of images embedded in the assembly.
            ImageSource recall_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.recall.png");
            ImageSource price_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.priceicon.png");
            ImageSource statics_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.statics.png");
            ImageSource checklist_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.checklist.png");

            list_recall.Icon = recall_icon;
            list_neoprice.Icon = price_icon;
            list_statics.Icon = statics_icon;
            list_updates.Icon = checklist_icon;
        }
    }
}
