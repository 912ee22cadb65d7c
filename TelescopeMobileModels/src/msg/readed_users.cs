/*
 * Links a message code to a user id and to a store's code and name.
 */
namespace TelescopeMobile.Models.msg
{
   public class readed_users
    {
        public int id { get; set; }
        public int msg_code { get; set; }
        public int user_id { get; set; }
        public int store_code { get; set; }
        public string store_name { get; set; }

    }
}
