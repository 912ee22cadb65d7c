/*
 * Store record extending EntityBase with code, name, store_sv, store_AM, region and a pharmacist
 * id and name, the same properties as stores_All.
 */
namespace TelescopeMobile.Models
{
    public class stores_data : EntityBase
    {
        public int store_code { get; set; }
        public string store_name { get; set; }
        public string store_sv { get; set; }
        public string store_AM { get; set; }
        public string region { get; set; }
        public int pharmacist_id { get; set; }
        public string pharmacist_name { get; set; }

}
}
