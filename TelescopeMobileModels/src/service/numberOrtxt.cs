using System;

namespace TelescopeMobile.Models.service
{
    public class numberOrtxt
    {
        public bool numberOrtext(string txtcode)
        {
            try
            {
                var _num =Convert.ToDouble( txtcode);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
