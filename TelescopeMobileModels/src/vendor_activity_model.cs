/*
 * Vendor activity record for a store with an integer code and expiry date, a status string with a
 * separate statusColor string, and an image string.
 */
using System;

namespace TelescopeMobile.Models
{
    public class vendor_activity_model
    {
        public Int32 id { get; set; }
        public string activity_name { get; set; }
        public Int32 code { get; set; }
        public Int32 exp_date { get; set; }
        public string status { get; set; }
        public Int32 store_code { get; set; } 
        public string img { get; set; }   
       public string statusColor { get; set; }
    }
}
