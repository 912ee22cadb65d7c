/*
 * Plain data holder for an app message: its text, an integer expiry date and a repeat count.
 */
namespace TelescopeMobile.Models.msg
{
    public class app_msg
    {
        public int id { get; set; }
        public string msg_txt { get; set; }
        public int msg_exp_date { get; set; }
        public int repeat_show_no { get; set; }
    }
}
