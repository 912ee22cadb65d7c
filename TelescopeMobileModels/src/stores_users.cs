/*
 * Links an employee to a store with a login permission flag, an employee type and a device string.
 */
namespace TelescopeMobile.Models
{
   public class stores_users
    {
        public int Id { get; set; }
        public int store_code { get; set; }
        public int emp_id { get; set; }
        public string emp_name { get; set; }
        public bool loginPerm { get; set; }

        public string emp_Type { get; set; }

        public string device { get; set; }
    }
}
