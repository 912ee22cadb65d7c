/*
 * Count summary for a store: total stands and stands updated, then a total and an updated count
 * for each of six categories, the same six that catName names.
 */
namespace TelescopeMobile.Models
{
   public class static_results
    {
        public int qty_stands_store { get; set; }
        public int qty_stand_updated_store { get; set; }

        public int qty_beauty { get; set; }
        public int qty_beauty_updated { get; set; }
        public int qty_FMCG { get; set; }
        public int qty_FMCG_updated { get; set; }
        public int qty_wellness { get; set; }
        public int qty_wellness_updated { get; set; }
        public int qty_Med { get; set; }
        public int qty_Med_updated { get; set; }
        public int qty_MomBaby { get; set; }
        public int qty_MomBaby_updated { get; set; }
        public int qty_backstore { get; set; }
        public int qty_backstore_updated { get; set; }
    }
}
