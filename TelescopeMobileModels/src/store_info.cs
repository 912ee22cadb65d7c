/*
 * Store record extending EntityBase with its name and code, region and city, store_sv_id, type,
 * location text and an integer current_status.
 */
namespace TelescopeMobile.Models
{
    public class store_info : EntityBase
    {
        public string store_name { get; set; }
        public int store_code { get; set; }
        public string store_region { get; set; }
        public string store_city { get; set; }
        public int store_sv_id { get; set; }
        public string store_type { get; set; }
        public string store_location { get; set; }
        public int current_status { get; set; }
    }
}
