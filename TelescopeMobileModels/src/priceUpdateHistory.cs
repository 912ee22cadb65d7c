/*
 * Plain data holder for one item's price change: its identifying codes and names, the old and new
 * price, a validity flag and an integer update date.
 */
namespace TelescopeMobile.Models
{
   public class priceUpdateHistory
    {
        public int id { get; set; }
        public int pricecode { get; set; }
        public int rms { get; set; }
        public string name_en { get; set; }
        public string name_ar { get; set; }
        public string category { get; set; }
        public string barcode { get; set; }
        public double oldPrice { get; set; }
        public double newPrice { get; set; }
       public bool valid { get; set; }
        public int updateDate { get; set; }
    }
}
