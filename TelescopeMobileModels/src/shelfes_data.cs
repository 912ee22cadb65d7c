/*
 * Shelf record extending EntityBase with store and shelf codes, an integer update date, a numeric
 * category, before-and-now quantities, a long print code, a QR image string and region names.
 */
using System;

namespace TelescopeMobile.Models
{
   public class shelfes_data : EntityBase
    {

        public int store_code { get; set; }
        public int shelf_barcode { get; set; }
        public int update_date { get; set; }
        public int category { get; set; }
        public int shelf_qty_past { get; set; }
        public int shelf_qty_now { get; set; }

        public long printCode { get; set; }
        public String qrcodeImg { get; set; }
        public string region { get; set; }
        public string regionAM { get; set; }
        public string SVstore { get; set; }

    }
}
