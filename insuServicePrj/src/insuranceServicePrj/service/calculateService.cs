/*
 * Works out fractional pack counts for insulin, drops and tablets, and accurateDose rounds such a
 * count to whole packs.
 */
using System;

namespace insuranceServicePrj.service
{
    public class CalculateService
    {
        public int accurateDose(double _calculatedDose, bool isAntibiotic, bool isBupa)
        {
            int packs = 0;

            // An exact .5 is nudged to .51 so it rounds up, 2.5 giving 3 and 2.4 giving 2; the
            // else branch rounds any fraction up, 2.2 giving 3.
            if (isBupa &&(!isAntibiotic))
            {
                if (_calculatedDose % 1 == 0.5)
                    _calculatedDose += 0.01;

                packs = (int)Math.Round(_calculatedDose, MidpointRounding.ToEven);
            }
            else
            {
                if (_calculatedDose % 1 > 0)
                    packs = (int)Math.Floor(_calculatedDose) + 1;
                else
                    packs = (int)_calculatedDose;
            }

            return packs;
        }

        public double _insulinCalculate(double _totalUnits, double _dayUnits, double _days)
        {
            return _dayUnits * _days / _totalUnits;
        }

        public double _DropsCalculate(double _totalUnits, double _freq, double _days)
        {
            // For example, 10 units at freq 2 last 5 days, so 30 days need 6.
            return _days / (_totalUnits / _freq);
        }

        public double _TabletCalculate(double _totalUnits, double _dayUnits, double _days)
        {
            // These pack sizes are counted as rounder ones: 1 a day for 30 days with 28 gives
            // 30/30 = 1.0, not 1.07.
            if (_totalUnits == 28)
                _totalUnits = 30;
            if (_totalUnits == 56)
                _totalUnits = 60;
            if (_totalUnits == 14)
                _totalUnits = 15;
            if (_totalUnits == 7)
                _totalUnits = 7.5;

            return _dayUnits * _days / _totalUnits;
        }
    }
}
