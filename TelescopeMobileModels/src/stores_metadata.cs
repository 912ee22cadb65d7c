/*
 * Store header data with Id, code, name, store_sv, store_AM and region; it lacks the pharmacist
 * fields and the EntityBase parent of stores_data.
 */
namespace TelescopeMobile.Models
{
   public class stores_metadata
    {
        public int Id { get; set; }
        public int store_code { get; set; }
        public string store_name { get; set; }
        public string store_sv { get; set; }
        public string store_AM { get; set; }
       public string region { get; set; }

    }
}
