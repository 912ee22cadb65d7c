/*
 * Flat data holder that summarises one shelf: its update state, its item and expiry counts, its
 * quantity before and now, and the matching archive totals for all items and for this month's
 * expiries.
 */
namespace TelescopeMobile.Models
{
    public class category_showlist
    {
        public int shelf_barcode { get; set; }

        public string shelf_lastupdate { get; set; }
        public int shelf_itmNo { get; set; }
        public int shelf_expNo { get; set; }
        public string shelf_color { get; set; }

        public int shelf_qty_past { get; set; }
        public int shelf_qty_now { get; set; }

        public string Check_accurate { get; set; }

        public int archive_all_items { get; set; }
        public int archive_exp_thismonth { get; set; }
    }
}
