/*
 * Item model extending itemData_model with an integer expiry date, print code and store code.
 */
namespace TelescopeMobile.Models
{
   public class fridgeSheet : model_base.itemData_model
    {
        public int expDate { get; set; }
        public int printCode { get; set; }
        public int store_code { get; set; }
    }
}
