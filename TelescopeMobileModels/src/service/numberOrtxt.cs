/*
 * Reports whether a string parses as a double under the current culture; any parse failure gives
 * false, and a null string converts to 0 and so gives true.
 */
using System;

namespace TelescopeMobile.Models.service
{
    public class numberOrtxt
    {
        public bool numberOrtext(string txtcode)
        {
            try
            {
                Convert.ToDouble(txtcode);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
