/*
 * Item placement on a shelf: store_items extends itemData_model with shelf and store codes,
 * integer expiry and added dates, and image and color strings. standData adds a recall note.
 */
namespace TelescopeMobile.Models
{
    public class store_items : model_base.itemData_model
    {
        public int shelf_barcode { get; set; }
        public int storeCode { get; set; }
        public int exp_date { get; set; }
        public int addn_date { get; set; }
        public string item_img { get; set; }
        public string colorItem { get; set; }

    }

    public class standData : store_items
    {
        public string recall_note { get; set; }
    }
}
