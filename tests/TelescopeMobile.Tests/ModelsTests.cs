/*
 * Unit tests for the small helper classes under Models and db: date-to-number conversion, the
 * trend factor, category detection, picking the English name, category names, number-or-text
 * checks and QR image creation. Each helper is built and called directly, with no server or
 * screen. Date-based expectations are computed from DateTime.Now, so the tests run on any day.
 */
using System;
using System.Linq;
using System.Drawing;
using db.Service;
using TelescopeMobile.Models.service;
using Xunit;
using ZXing;

namespace TelescopeMobile.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void DateToInt_GivesZeroPaddedDates()
        {
            var d = new dateToInt();
            // dateToint turns today plus the given day offset into a yyyyMMdd number; with no
            // argument, it uses today.
            Assert.Equal(DateTime.Now.AddDays(-40).ToString("yyyyMMdd"), d.dateToint(-40).ToString());
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), d.dateToint().ToString());
            // The stamp is formatted with "F0" and parsed as yyyyMMddHHmmss, so it must equal
            // tomorrow at this time to within about five seconds.
            var stamp = DateTime.ParseExact(d.datetimeToInt(1).ToString("F0"), "yyyyMMddHHmmss", null);
            Assert.InRange((stamp - DateTime.Now.AddDays(1)).TotalSeconds, -5, 1);
        }

        [Fact]
        public void TrendCalc_OneBeforeThisMonth_FractionWithin180Days_ZeroLater()
        {
            var t = new trendCalc();
            int month(int days) => Convert.ToInt32(DateTime.Now.AddDays(days).ToString("yyyyMM"));
            // A yyyyMM month 40 days back gives 1; today's full yyyyMMdd value gives 0.8 to 1;
            // about 90 days ahead gives 0.3 to 0.7; 400 days ahead gives 0.
            Assert.Equal(1, t.trendFactor(month(-40)));
            Assert.InRange(t.trendFactor(Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"))), 0.8, 1);
            Assert.InRange(t.trendFactor(month(90)), 0.3, 0.7);
            Assert.Equal(0, t.trendFactor(month(400)));
        }

        [Fact]
        public void DetectCategory_ListOrderDecides_NoMatchIsNull()
        {
            var c = new detectCategory();
            Assert.Equal("Medicine", c.categorytypeOf("Panadol 500 MG Tablets"));
            Assert.Equal("Wellness", c.categorytypeOf("Omron Digital Thermometer"));
            Assert.Equal("Beauty", c.categorytypeOf("Garnier Shampoo"));
            Assert.Equal("FMCG", c.categorytypeOf("Colgate Toothpaste"));
            Assert.Equal("Mom And Baby", c.categorytypeOf("Pampers Diapers Size 3"));
            // Names that fit more than one category still get a single result: the baby shampoo
            // counts as Beauty, and the baby drops as Medicine.
            Assert.Equal("Beauty", c.categorytypeOf("Johnson Baby Shampoo"));
            Assert.Equal("Medicine", c.categorytypeOf("Baby Vitamin Drops"));
            Assert.Null(c.categorytypeOf("Gift card"));
        }

        [Fact]
        public void ExtractEnName_PicksByArabicLetters()
        {
            var e = new extract_en_name();
            // When the first argument is written in Arabic letters, the second is returned; a
            // Latin first argument is returned as it is; null gives an empty string.
            Assert.Equal("Panadol", e.return_eng_name("بنادول", "Panadol"));
            Assert.Equal("Panadol Extra", e.return_eng_name("Panadol Extra", "Panadol"));
            Assert.Equal("", e.return_eng_name(null, "Panadol"));
        }

        [Fact]
        public void CatName_MapsOneToSix()
        {
            var c = new catName();
            Assert.Equal(new[] { "Beauty", "FMCG", "Medicine", "Mom And Baby", "Wellness", "Backstore" },
                new[] { 1, 2, 3, 4, 5, 6 }.Select(c.get_CatName));
            // Only 1 to 6 have names; 7 gives null.
            Assert.Null(c.get_CatName(7));
        }

        [Fact]
        public void NumberOrText()
        {
            var n = new numberOrtxt();
            Assert.True(n.numberOrtext("6281100012345"));
            Assert.False(n.numberOrtext("Panadol"));
        }

        [Fact]
        public void QrCreate_DecodesBackToTheShelfCode()
        {
            var uri = new qrCreate().createQR(403312345);
            Assert.StartsWith("data:image/png;base64,", uri);
            // Strips the data-URI prefix and decodes the base64 payload into PNG bytes.
            var png = Convert.FromBase64String(uri.Substring("data:image/png;base64,".Length));
            using var bmp = new Bitmap(new System.IO.MemoryStream(png));
            // Copies every pixel row by row into an RGB24 buffer, three bytes per pixel, which is
            // the layout RGBLuminanceSource is told to expect.
            var pixels = new byte[bmp.Width * bmp.Height * 3];
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                {
                    var p = bmp.GetPixel(x, y);
                    int i = (y * bmp.Width + x) * 3;
                    pixels[i] = p.R; pixels[i + 1] = p.G; pixels[i + 2] = p.B;
                }
            var source = new RGBLuminanceSource(pixels, bmp.Width, bmp.Height, RGBLuminanceSource.BitmapFormat.RGB24);
            var result = new BarcodeReaderGeneric().Decode(source);
            // Decoding the QR image must give back the number it was built from, as text.
            Assert.Equal("403312345", result.Text);
        }
    }
}
