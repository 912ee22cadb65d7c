/*
 * Plain data holder pairing an rms number with an itemURl string.
 */
namespace TelescopeMobile.Models
{
   public class weblinks
    {
        public int id { get; set; }
        public int rms { get; set; }
        public string itemURl { get; set; }
    }
}
