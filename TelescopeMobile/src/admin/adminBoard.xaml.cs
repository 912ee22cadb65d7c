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
            // Icons are assigned after InitializeComponent because the list_* fields named in XAML
            // stay null until it runs.
            loadIcons();
        }

        void loadIcons()
        {
            // Resource names are assembly name, folder path and file name joined by dots; a wrong
            // name gives no icon rather than an exception.
            ImageSource intemporada_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.recall.png");
            ImageSource export_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.priceicon.png");
            ImageSource newaudit_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.statics.png");
            ImageSource fup_icon = ImageSource.FromResource("TelescopeMobile.imgs.icons.checklist.png");

            list_recall.Icon = intemporada_icon;
            list_neoprice.Icon = export_icon;
            list_statics.Icon = newaudit_icon;
            list_updates.Icon = fup_icon;
        }
    }
}
