using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TelescopeMobile.services
{
    /// <summary>
    /// GET apiUri + serviceName + key. Returns the reply's text, or null when the request fails,
    /// the status is not a success or the reply is empty.
    /// </summary>
    public class GetService
    {
        internal static readonly HttpClient sharedClient = new HttpClient();

        public async Task<string> startGet(string key, string serviceName, HttpClient httpClient = null)
        {
            try
            {
                var reply = await (httpClient ?? sharedClient).GetAsync(BaseUri.apiUri + serviceName + Uri.EscapeDataString(key));
                var text = await reply.Content.ReadAsStringAsync();
                return reply.IsSuccessStatusCode && text.Length > 0 ? text : null;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// POST apiUri + serviceName with the body as JSON. True only on a success status.
    /// </summary>
    public class PostService<T>
    {
        public async Task<bool> startPost(T body, string serviceName, HttpClient httpClient = null)
        {
            try
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                var reply = await (httpClient ?? GetService.sharedClient).PostAsync(BaseUri.apiUri + serviceName, content);
                return reply.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }
    }
}
