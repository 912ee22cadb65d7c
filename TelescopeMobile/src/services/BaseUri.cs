using TelescopeMobile.Models;
using TelescopeMobile.Models.authmodels;

namespace TelescopeMobile.services
{
    /// <summary>
    /// The API address and what the app keeps about the signed-in user. These are static, so every
    /// page shares one value.
    /// </summary>
    public class BaseUri
    {
        public static string apiUri { get; set; } = "https://api.example/";
        public static string deviceID { get; set; }
        public static bool _showImages { get; set; }
        public static AuthModel authModelApp { get; set; }
        public static int st_code { get; set; }
        public static int ph_code { get; set; }
        public static string st_Name { get; set; }
        public static stores_metadata store_meta_data { get; set; }
    }
}
