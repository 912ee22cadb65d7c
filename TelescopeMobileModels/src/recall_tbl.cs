/*
 * Two recall models: recall_tbl extends itemData_model with a store code and a nullable check
 * status, while recall_model carries item, price, reason and date values, all as strings.
 */
namespace TelescopeMobile.Models
{
    public class recall_tbl : model_base.itemData_model
    {
        public int store_code { get; set; }
        public int? check_statue { get; set; }
    }
    public class recall_model
    {
        public int id { get; set; }
        public int rms { get; set; }
        public string item_name { get; set; }
        public string current_price { get; set; }
        public string new_price { get; set; }
        public string recall_reason { get; set; }
        public string task_date { get; set; }
    }
}
