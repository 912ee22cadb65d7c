/*
 * Calls CalculateService and the embedded medicine list directly, with no server, to pin down dose
 * rounding, pack counts and the list contents.
 */
using System.Linq;
using insuranceServicePrj.service;
using insuServicePrj.service;
using Xunit;

namespace TelescopeMobile.Tests
{
    public class InsuranceTests
    {
        readonly CalculateService calc = new CalculateService();

        [Fact]
        public void AccurateDose_BupaRoundsHalfUp_OthersRoundAnyFractionUp()
        {
            // With the last flag true and the middle false, .5 rounds up and .4 down; with the
            // last flag false, 2.1 becomes 3; with the middle flag true, 2.1 also becomes 3 while
            // a whole 2.0 stays 2.
            Assert.Equal(3, calc.accurateDose(2.5, false, true));
            Assert.Equal(2, calc.accurateDose(2.4, false, true));
            Assert.Equal(3, calc.accurateDose(2.1, false, false));
            Assert.Equal(3, calc.accurateDose(2.1, true, true));
            Assert.Equal(2, calc.accurateDose(2.0, true, false));
        }

        [Fact]
        public void TabletPacks_CountAsFullMonthsAndWeeks()
        {
            // Results come in packs: 28 units taken once a day for 30 days is 1 pack, 14 units is
            // 2 packs, 7 units over 15 days is 2, while 50 units gives 0.6, so results are not
            // always whole packs.
            Assert.Equal(1.0, calc._TabletCalculate(28, 1, 30));
            Assert.Equal(1.0, calc._TabletCalculate(56, 2, 30));
            Assert.Equal(2.0, calc._TabletCalculate(14, 1, 30));
            Assert.Equal(2.0, calc._TabletCalculate(7, 1, 15));
            Assert.Equal(0.6, calc._TabletCalculate(50, 1, 30));
        }

        [Fact]
        public void InsulinAndDrops()
        {
            Assert.Equal(2.0, calc._insulinCalculate(300, 20, 30));
            Assert.Equal(2.0, calc._DropsCalculate(300, 10, 60));
        }

        [Fact]
        public void MedicineList_ReadsEveryTypeFromTheEmbeddedFile()
        {
            // Every entry of the embedded file has one of exactly four medicine types, and
            // Crestor's entry carries its rms, unit count and English name.
            var list = new readMedicinceList().medicineList();
            Assert.Equal(new[] { "antibiotic", "drops", "insulin", "tablet" },
                list.Select(m => m.medicine_type).Distinct().OrderBy(t => t));
            var crestor = list.Single(m => m.rms == 100200306);
            Assert.Equal(28, crestor.units);
            Assert.Equal("Crestor 10 mg 28 tablets", crestor.english_description);
        }
    }
}
