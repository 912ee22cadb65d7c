/*
 * Links an item's rms number and integer expiry date to a stand code.
 */
namespace TelescopeMobile.Models
{
   public class standHistory
    {
        public int id { get; set; }
        public int rms { get; set; }
        public int expDate { get; set; }
        public int standCode { get; set; }
    }
}
