/*
 * Scores how near an item's expiry month is, from 0 at or beyond the month 180 days ahead to 1
 * when already past, comparing yyyyMM numbers built by dateToInt.
 */
using System;

namespace TelescopeMobile.Models.service
{
   public class trendCalc
    {
        public double trendFactor(int itemDate)
        {
            // A yyyyMMdd value is cut to its first six digits, so only the year and month are
            // compared.
            if (itemDate.ToString().Length > 6)
            {
                itemDate = Convert.ToInt32(itemDate.ToString().Substring(0, 6));
            }

            var _date180 = Convert.ToInt32(new dateToInt().dateToint(180).ToString().Substring(0, 6));
            var _dateNow = Convert.ToInt32(new dateToInt().dateToint(0).ToString().Substring(0, 6));
            double _factor = 0;

            // The else pairs with the inner if. An item at or past the 180-day month gives 0, one
            // before this month gives 1, and months in between get a fraction that grows as expiry
            // nears.
            if (itemDate < _date180)
            if (itemDate < _dateNow)
            {
                _factor = 1;
            }
            else
            {
                // Counts the months between the yyyyMM numbers as 30 days each. For example,
                // 202406 - 202403 is 3 months, 90 days, and 90 / 180 gives 0.5.
                _factor = ((_date180 / 100 - itemDate / 100) * 12 + _date180 % 100 - itemDate % 100) * 30d / 180;
            }

            // Formatting with "F" and parsing back rounds the factor to the culture's default
            // number of decimals.
            _factor = Convert.ToDouble(_factor.ToString("F"));
            return _factor;
        }
    }
}
