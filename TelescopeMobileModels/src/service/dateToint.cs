/*
 * Turns the current local date, shifted by a number of days, into a yyyyMMdd integer, and extends
 * that with HHmmss to give a timestamp number.
 */
using System;

namespace TelescopeMobile.Models.service
{
    // convert date to int
    public class dateToInt
    {
        public Int32 dateToint(int _days = 0)
        {
            var _strDate =DateTime.Now.AddDays(_days).Year.ToString();

            // Single-digit months and days get a leading zero so each part has two digits; month 3
            // and day 5 make the number end in 0305.
            if (DateTime.Now.AddDays(_days).Month < 10)
                _strDate = _strDate + 0.ToString() + DateTime.Now.AddDays(_days).Month.ToString();
            else _strDate = _strDate + DateTime.Now.AddDays(_days).Month.ToString();

            if (DateTime.Now.AddDays(_days).Day < 10)
                _strDate = _strDate + 0.ToString() + DateTime.Now.AddDays(_days).Day.ToString();
            else _strDate = _strDate + DateTime.Now.AddDays(_days).Day.ToString();

            return Convert.ToInt32(_strDate);
        }

        public double  datetimeToInt(int _days)
        {
            // Appends a two-digit hour, minute and second to the dateToint result, giving 14
            // digits; that exceeds Int32, so a double is returned.
            var _strDate = dateToint( _days).ToString();
            if (DateTime.Now.AddDays(_days).Hour<10)
                _strDate = _strDate +  0.ToString() + DateTime.Now.AddDays(_days).Hour.ToString();
            else _strDate = _strDate + DateTime.Now.AddDays(_days).Hour.ToString();

            if (DateTime.Now.AddDays(_days).Minute < 10)
                _strDate = _strDate + 0.ToString() + DateTime.Now.AddDays(_days).Minute.ToString();
            else _strDate = _strDate + DateTime.Now.AddDays(_days).Minute.ToString();

            if (DateTime.Now.AddDays(_days).Second < 10)
                _strDate = _strDate + 0.ToString() + DateTime.Now.AddDays(_days).Second.ToString();
            else _strDate = _strDate + DateTime.Now.AddDays(_days).Second.ToString();

            return Convert.ToDouble(_strDate);
        }
    }
}
