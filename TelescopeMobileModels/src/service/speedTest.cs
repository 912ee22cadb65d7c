/*
 * Estimates download speed by timing one fetch of speedUri and returning the rate in kilobytes per
 * second.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace TelescopeMobile.Models.service
{
    public class speedTest
    {
        /// <summary>
        /// The page that is timed.
        /// </summary>
        public static string speedUri { get; set; } = "http://google.com";

        public async Task<double> CheckInternetSpeed()
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    var dateTimeOne = DateTime.UtcNow;
                    var byteArrayPage = webClient.DownloadData(speedUri);
                    var dateTimeTwo = DateTime.UtcNow;

                    // Bytes divided by 1024 and by the elapsed seconds, rounded to two places:
                    // 51200 bytes in 0.5 s gives 100. Any failure returns 0.
                    return Math.Round(
                        (byteArrayPage.Length / 1024d / ((dateTimeTwo - dateTimeOne).TotalSeconds)) , 2);
                }
            }
            catch
            {
                return 0;
            }
        }
    }
}
