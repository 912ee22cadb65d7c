using System;
using Models.minor_models;

namespace TelescopeMobile.services
{
    /// <summary>
    /// Reads the expiry month and year from a GS1 code: 01 + the 14-digit GTIN, then 17 + YYMMDD.
    /// A code read by a scanner may start with one non-digit character. Without an expiry both are 0.
    /// </summary>
    public class retrieveExpdate
    {
        public gtinExpdate _gtinExpdate(string code)
        {
            var exp = new gtinExpdate();
            if (code.Length > 0 && !char.IsDigit(code[0]))
                code = code.Substring(1);
            if (code.Length >= 24 && code.StartsWith("01") && code.Substring(16, 2) == "17")
            {
                exp.YYear = 2000 + Convert.ToInt32(code.Substring(18, 2));
                exp.MMonth = Convert.ToInt32(code.Substring(20, 2));
            }
            return exp;
        }
    }
}
