/*
 * Plain data holder for one product's codes, English and Arabic names, price and VAT.
 */
using System;

namespace TelescopeMobile.Models
{
    public class item_data
    {
        public int id { get; set; }
        public int rms_code { get; set; }
        public String Gtin_barcode { get; set; }
        public Double? Nat_barcode { get; set; }
        public String eng_name { get; set; }
        public String ar_name { get; set; }
        /// <summary>
        /// Price and VAT are nullable, so an absent value stays null rather than 0.
        /// </summary>
        public Double? item_price { get; set; }
        public Int32? VAT { get; set; }
    }
}
