/*
 * Describes one item record with ids, barcodes, names, price and VAT; nullable members may hold no
 * value.
 */
namespace insuServicePrj.models
{
    public class item_data
    {
        public int id { get; set; }
        public int rms_code { get; set; }
        public string Gtin_barcode { get; set; }
        public double? Nat_barcode { get; set; }
        public string eng_name { get; set; }
        public string ar_name { get; set; }
        public double? item_price { get; set; }
        public int? VAT { get; set; }
    }
}
