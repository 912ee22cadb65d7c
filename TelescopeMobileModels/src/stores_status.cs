/*
 * Per-store status summary holding totals, expiring quantity, check accuracy, and update
 * percentage and progress, all as doubles.
 */
namespace TelescopeMobile.Models
{
   public class stores_status
    {
        public int store_code { get; set; }
        public string store_name { get; set; }
        public string store_region { get; set; }
        public double qty_all { get; set; }
        public double qty_expire { get; set; }
        public double check_acuracy { get; set; }
        public double update_percent { get; set; }
        public double update_progress { get; set; }
    }
}
