namespace TelescopeMobile.Models.model_base
{
    /// <summary>
    /// Common item fields: the RMS code, the English and Arabic names and the GTIN or barcode.
    /// </summary>
    public class itemData_model : EntityBase
    {
        public int RMS { get; set; }
        public string item_name_en { get; set; }
        public string item_name_ar { get; set; }
        public double GTINorBarcode { get; set; }
    }
}
