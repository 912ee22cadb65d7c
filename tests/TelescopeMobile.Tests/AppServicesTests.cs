/*
 * Checks that retrieveExpdate reads the month and year from the GS1 AI 17 field after the AI 01
 * GTIN, with or without a leading "]", and gives zeros when AI 17 is absent.
 */
using TelescopeMobile.services;
using Xunit;

namespace TelescopeMobile.Tests
{
    public class AppServicesTests
    {
        [Fact]
        public void RetrieveExpdate_ReadsAi17AfterTheGtin()
        {
            var r = new retrieveExpdate();
            // After the 01 and its 14 digits, "17270831" is read as year 27, month 08, so the
            // result is (8, 2027).
            var exp = r._gtinExpdate("0106281100012345172708311012AB");
            Assert.Equal((8, 2027), (exp.MMonth, exp.YYear));
            exp = r._gtinExpdate("]0106281100012345172603151012AB");
            Assert.Equal((3, 2026), (exp.MMonth, exp.YYear));
            exp = r._gtinExpdate("01062811000123451012AB");
            Assert.Equal((0, 0), (exp.MMonth, exp.YYear));
        }
    }
}
