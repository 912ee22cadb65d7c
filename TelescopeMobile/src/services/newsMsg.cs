using System.Threading.Tasks;
using Newtonsoft.Json;
using TelescopeMobile.Models.msg;

namespace TelescopeMobile.services
{
    /// <summary>
    /// The message the app shows this user at start, or null when there is none.
    /// </summary>
    public class newsMsg
    {
        public async Task<app_msg> getNews()
        {
            var reply = await new GetService().startGet(BaseUri.st_code + "," + BaseUri.ph_code, "storeid/appMsg/");
            return reply == null ? null : JsonConvert.DeserializeObject<app_msg>(reply);
        }
    }
}
