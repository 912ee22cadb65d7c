namespace TelescopeMobile.Models.authmodels
{
    /// <summary>
    /// The sign-in answer. ExpiresON is yyyyMMddHHmmss, as dateToInt.datetimeToInt gives it.
    /// </summary>
    public class AuthModel
    {
        public bool isAuthenticated { get; set; }
        public string Token { get; set; }
        public double ExpiresON { get; set; }
        public int store_id { get; set; }
        public int emp_id { get; set; }
        public stores_metadata store_meta_data { get; set; }
    }
}
